/*
 * Holds a character's gender, profession and name and moves them between three forms: a
 * comma-joined text of the two enum numbers, a BinaryFormatter stream, and another CharacterData.
 * The text form leaves the name out. When the name is empty, reading Name draws a random one that
 * matches the gender, and RandomizeGender redraws it so the name follows a new gender.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Serialize;
using Evsalor.Utils;
using ZalroTia.HereBeDragons.Data;
using UnityEngine;
using Zenject;

[Serializable]
public class CharacterData : IDataSerializable
{
    private const string DataParameterSeparator = ",";
    private string _name;
    public GenderType Gender;
    public ProfessionType Profession;

    public string Name
    {
        get
        {
            // Reading an empty name stores a new random one, so this getter can change the
            // object's state.
            if (string.IsNullOrEmpty(_name))
            {
                SetName();
            }
            return _name;
        }
        set { _name = value; }
    }

    public void RandomizeData()
    {
        RandomizeProfession();
        RandomizeGender();
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, giving 0 to count-1. The cast is
    /// correct only if the enum values run from 0 without gaps.
    /// </summary>
    public void RandomizeProfession()
    {
        int professionTypesLength = Enum.GetValues(typeof(ProfessionType)).Length;
        int randomProfession = UnityEngine.Random.Range(0, professionTypesLength);
        Profession = (ProfessionType)randomProfession;
    }

    public void RandomizeGender()
    {
        int genderTypesLength = Enum.GetValues(typeof(GenderType)).Length;
        int randomGender = UnityEngine.Random.Range(0, genderTypesLength);
        Gender = (GenderType)randomGender;
        SetName();
    }

    public void SetData(CharacterData characterData)
    {
        Gender = characterData.Gender;
        Profession = characterData.Profession;
        // Reads through the source's Name getter, so a source with no name gets one drawn before
        // it is copied.
        _name = characterData.Name;
    }

    /// <summary>
    /// Expects the form GetData writes, e.g. "1,3": the part before the comma becomes Gender and
    /// the rest Profession. Enum.Parse accepts the numeric text and throws on text it cannot parse.
    /// The name is left unchanged.
    /// </summary>
    public void SetData(string data)
    {
        string genderCode = string.Empty;
        data.ParseParameter(DataParameterSeparator, out genderCode, out data);
        Gender = (GenderType)Enum.Parse(typeof(GenderType), genderCode);
        Profession = (ProfessionType)Enum.Parse(typeof(ProfessionType), data);
    }

    public string GetData()
    {
        string data = string.Empty;
        data += (int)Gender + DataParameterSeparator + (int)Profession;
        return data;
    }

    public void SetName()
    {
        _name = (Gender == GenderType.Female) ? Lang.RandomFemaleName : Lang.RandomMaleName;
    }

    /// <summary>
    /// Writes name, gender, then profession; LoadData reads them back in that same order.
    /// </summary>
    public void SaveData(Stream stream, BinaryFormatter bformatter)
    {
        bformatter.Serialize(stream, _name);
        bformatter.Serialize(stream, Gender);
        bformatter.Serialize(stream, Profession);
    }

    public void LoadData(Stream stream, BinaryFormatter bformatter)
    {
        _name = (string)bformatter.Deserialize(stream);
        Gender = (GenderType)bformatter.Deserialize(stream);
        Profession = (ProfessionType)bformatter.Deserialize(stream);
    }
}
