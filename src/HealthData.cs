/*
 * Keeps current and maximal health, capping current health at the maximum whenever it is assigned
 * through the property. Only current health is written to and read from the stream, so the maximum
 * must be set another way, such as by the constructor or the owner's config.
 */
using System;

[Serializable]
public class HealthData : Evsalor.Serialize.IDataSerializable
{
    private int _currentHealth;
    private int _maximalHealth;
    

    public HealthData()
    {
        
    }

    public HealthData(int newCurrentHealth, int newMaximalHealth )
    {
       
        MaximalHealth = newMaximalHealth;
        // The maximum is set first so the cap compares against the new value. For example, (12,
        // 10) stores 10; in the reverse order, the cap would test against the old maximum of 0.
        CurrentHealth = newCurrentHealth;

    }

    public int CurrentHealth
    {
        get { return _currentHealth; }
        set
        {
            // Only an upper cap is applied; negative values are stored unchanged.
            if (value>_maximalHealth)
            {
                _currentHealth = _maximalHealth;
            }
            else
            {
                _currentHealth = value;
            }
        }
    }

    
    
    public int MaximalHealth
    {
        get { return _maximalHealth; }
        set { _maximalHealth = value; }
    }

    public void SaveData(System.IO.Stream stream, System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter)
    {
        bformatter.Serialize(stream, _currentHealth);
    }

    public void LoadData(System.IO.Stream stream, System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter)
    {
    }
    
    public void LoadData(System.IO.Stream stream, System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter, string version)
    {
        // The direct field write skips the cap in `CurrentHealth`.
        _currentHealth = (int) bformatter.Deserialize(stream);
        // Streams tagged "HBD_v_001" carry one extra value after current health. It is read and
        // discarded to keep the stream position aligned.
        if (version == "HBD_v_001")
        {
            bformatter.Deserialize(stream);
        }
    }


}
