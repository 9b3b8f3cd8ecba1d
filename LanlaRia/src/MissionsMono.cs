/*
 * Inspector component that holds an array of Mission entries and a file name, added through the
 * component menu.
 */
using UnityEngine;

[AddComponentMenu("LanlaRia/MissionsEdito")]
public class MissionsMono : MonoBehaviour
{
    public Mission[] AllMissions;

    public string fileName = "Missions.xml";

    public void Load ()
    {
             
    }
    public void Save()
    {
    }

    public void Delete()
    {
     
    }
}
