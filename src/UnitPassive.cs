/*
 * Serializable data record for one passive entry: a number, a TypeLvUpComponent value, a name, a
 * description and an on flag, filled by the constructor or by Unity serialization.
 */
using UnityEngine;

[System.Serializable]
public class UnitPassive
{
    public int _Num;
    public TypeLvUpComponent _TypeLvUpComponent;
    public string _Name;
    public string _Des;
    public bool _IsOn;

    public UnitPassive()
    {

    }

    public UnitPassive(int _Num, TypeLvUpComponent _TypeLvUpComponent, string _Name, string _Des, bool _IsOn)
    {
        this._Num = _Num;
        this._TypeLvUpComponent = _TypeLvUpComponent;
        this._Name = _Name;
        this._Des = _Des;
        this._IsOn = _IsOn;
    }
}
