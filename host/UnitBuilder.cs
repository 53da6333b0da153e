// Builds one unit as a Unity scene would hold it: body, sounds, weapon, balancer, magic pool,
// floating texts and the name label with its HP bar. UnitPlayer.Awake finds its parts here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class UnitBuilder
{
    public static UnitPlayer Build(GameObject parent, string name, CharacterType type, TeamType team, UnitPlanet motherPlanet)
    {
        var root = Kit.Make(name, parent);
        root.tag = "UnitPlayer";
        var unit = root.AddComponent<UnitPlayer>();
        unit._CharacterType = type;
        unit._CurrTeamType = team;
        unit._MotherPlanet = motherPlanet;

        // Heavy body: the scripts push units with impulses of millions.
        var body = root.AddComponent<Rigidbody>();
        body.mass = 100000f;
        body.drag = 1f;
        var box = root.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 0.8f, 0f);
        box.size = new Vector3(0.6f, 1.6f, 0.6f);
        Capsule(root, false);
        Capsule(root, true);
        root.AddComponent<AudioSource>();
        root.AddComponent<UnitSoundManagement>()._Clips = Kit.Clips(name + "Sound", 40);
        root.AddComponent<UnitTransform>();
        root.AddComponent<Animator>();

        var weapon = Kit.Make("Weapon", root, new Vector3(0.3f, 0.9f, 0.6f));
        var weaponScript = weapon.AddComponent<MeeleeWeapon>();
        var blade = weapon.AddComponent<BoxCollider>();
        blade.isTrigger = true;
        blade.size = new Vector3(0.2f, 0.2f, 1.2f);
        weaponScript._SwingEffect = Kit.Make("SwingEffect", weapon).AddComponent<ParticleSystem>();

        // A little larger than the body, so it touches the planet the unit stands on.
        var balancer = Kit.Make("Balancer", root);
        balancer.AddComponent<UnitBalancer>();
        var feet = balancer.AddComponent<SphereCollider>();
        feet.isTrigger = true;
        feet.center = new Vector3(0f, 0.8f, 0f);
        feet.radius = 1.1f;

        MagicPool(root);

        var texts = Kit.Make("UITextRoot", root, new Vector3(0f, 2f, 0f));
        var textRoot = texts.AddComponent<UITextRoot>();
        textRoot._TextPrefab = Kit.Label(texts, name + ".Float");
        textRoot._TextPrefab.gameObject.SetActive(false);

        var label = Kit.Make("UIUnitPlayerInfo", root, new Vector3(0f, 2.2f, 0f));
        var info = label.AddComponent<UIUnitPlayerInfo>();
        info._HPBarTotal = Kit.Make("HPBarTotal", label);
        info._HPBar = Kit.Make(name + ".HPBar", info._HPBarTotal);
        info._HPBar.AddComponent<Image>();
        info._NameText = Kit.Label(label, name + ".Name");

        return unit;
    }

    static void Capsule(GameObject root, bool trigger)
    {
        var capsule = root.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 0.8f, 0f);
        capsule.radius = 0.4f;
        capsule.height = 1.6f;
        capsule.isTrigger = trigger;
    }

    static void MagicPool(GameObject unit)
    {
        var go = Kit.Make("MagicPool", unit);
        var pool = go.AddComponent<UnitMagicPool>();
        pool._FireMissileRoot = Kit.Make("FireMissileRoot", go);
        pool._IceSpikeRoot = Kit.Make("IceSpikeRoot", go);
        pool._IceWaveRoot = Kit.Make("IceWaveRoot", go);
        pool._IceShardRoot = Kit.Make("IceShardRoot", go);
        pool._LightningBoltRoot = Kit.Make("LightningBoltRoot", go);
        pool._LightningBigBangRoot = Kit.Make("LightningBigBangRoot", go);
        pool._DarkStompRoot = Kit.Make("DarkStompRoot", go);
        pool._DarkPillarRoot = Kit.Make("DarkPillarRoot", go);
        pool._HellGateRoot = Kit.Make("HellGateRoot", go);
        pool._HasteEffectRoot = Kit.Make("HasteEffect", go);
        pool._HasteEffectRoot.AddComponent<ParticleSystem>();
        pool._HealEffectRoot = Kit.Make("HealEffect", go);
        pool._HealEffectRoot.AddComponent<ParticleSystem>();

        pool._WholeMagicFireMissileList = Pool<MagicFireMissile>(pool._FireMissileRoot, 5, 0.3f,
            (m, fx) => m.FXSpawn = fx, o => o.AddComponent<MagicalFX.FX_Mover>());
        // A spike stands on the planet along its forward and is sunk 0.4 per step into the ground,
        // so its trigger sits up along forward, where the ice sticks out of the surface.
        pool._WholeIceSpikeList = Pool<MagicIceSpike>(pool._IceSpikeRoot, 6, 0f, null,
            o => { var s = o.AddComponent<SphereCollider>(); s.isTrigger = true; s.center = new Vector3(0f, 0f, 1f); s.radius = 0.8f; });
        pool._WholeMagicIceWaveList = Pool<MagicIceWave>(pool._IceWaveRoot, 8, 0.4f, (m, fx) => m.FXSpawn = fx);
        pool._WholeMagicIceShardList = Pool<MagicIceShard>(pool._IceShardRoot, 2, 0.6f,
            (m, fx) => m.FXSpawn = fx, o => o.AddComponent<Rigidbody>().mass = 1000f);
        pool._WholeMagicLightningBoltList = Pool<MagicLightningBolt>(pool._LightningBoltRoot, 6, 0.5f, (m, fx) => m.FXSpawn = fx);
        pool._WholeMagicLightningBigBangList = Pool<MagicLightningBigBang>(pool._LightningBigBangRoot, 1, 1f);
        pool._WholeMagicDarkStompList = Pool<MagicDarkStomp>(pool._DarkStompRoot, 6, 0f, null,
            o => { var b = o.AddComponent<BoxCollider>(); b.isTrigger = true; b.size = new Vector3(1.5f, 1f, 1.5f); });
        pool._WholeMagicDarkPillarList = Pool<MagicDarkPillar>(pool._DarkPillarRoot, 3, 1f);
        // The gate stands 10.5 ahead of its caster at chest height along her tangent; on these
        // radius-10 planets that is about 4.5 above the ground, so its ring reaches down to the
        // units walking under it.
        pool._WholeMagicHellGateList = Pool<MagicHellGate>(pool._HellGateRoot, 4, 4f);
    }

    /// <summary>count inactive magic objects under root: a trigger sphere of the radius (none for
    /// radius 0), the extra parts, the script, and an FXSpawn child with a ParticleSystem where the
    /// script has one.</summary>
    static List<T> Pool<T>(GameObject root, int count, float radius, Action<T, GameObject> setFXSpawn = null, Action<GameObject> extra = null)
        where T : MonoBehaviour
    {
        var list = new List<T>();
        for (int i = 0; i < count; i++)
        {
            var o = Kit.Make(typeof(T).Name + i, root);
            if (radius > 0f)
            {
                var sphere = o.AddComponent<SphereCollider>();
                sphere.isTrigger = true;
                sphere.radius = radius;
            }
            extra?.Invoke(o);
            var magic = o.AddComponent<T>();
            if (setFXSpawn != null)
            {
                var fx = Kit.Make("FXSpawn", o);
                fx.AddComponent<ParticleSystem>();
                setFXSpawn(magic, fx);
            }
            o.SetActive(false);
            list.Add(magic);
        }
        return list;
    }
}
