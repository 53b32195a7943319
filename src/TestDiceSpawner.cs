/*
 * Triggers the assigned spawner once on each frame the S key is pressed down.
 */
using DiceMaster;
using UnityEngine;

public class TestDiceSpawner : MonoBehaviour
{
    public Spawner spawner;
    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            spawner.Trigger();
        }
    }
}
