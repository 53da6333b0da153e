/// <summary>
/// One choice the level-up window can offer: a stat raised by _LvUpCount, or a passive turned on.
/// _Poss is its weight in the random draw.
/// </summary>
[System.Serializable]
public class UnitLvUpComponent
{
    public TypeLvUpComponent _TypeLvUpComponent;
    public string _Name;
    public string _Des;
    public int _LvUpCount;
    public int _Poss;

    public UnitLvUpComponent(TypeLvUpComponent _TypeLvUpComponent, string _Name, string _Des, int _LvUpCount, int _Poss)
    {
        this._TypeLvUpComponent = _TypeLvUpComponent;
        this._Name = _Name;
        this._Des = _Des;
        this._LvUpCount = _LvUpCount;
        this._Poss = _Poss;
    }
}
