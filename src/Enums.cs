// Game-wide enums. The order of CharacterType follows the hero list DataManager builds; Random is
// the title's pick-for-me entry and Chiho has a title pose only.
public enum CharacterType { Ken, Faye, Reiji, Ami, Tsuyu, Fumiko, Masa, Sensei, Yuka, Ai, Aki, Eri, Hara, Random, Chiho }

public enum GemType { Heart, Tear, Pyramid, Star, Diamond }

public enum GameMode { Stage, BattleRoyale, TeamDeathMatch }

public enum TeamType { Player, Zombie }

// Earth is the arena and the end of the stage chain; Mars is where the stage mode starts.
public enum PlanetType { Earth, Mars }

public enum TypeLvUpComponent { STAT_STR, STAT_CON, STAT_DEX, STAT_INT, STAT_WIS, PASSIVE_COLLECTER }
