/*
 * Holds one advertising platform's settings as a Unity asset: a player type name, a token and a
 * list of zone ids.
 */
using System.Collections.Generic;
using Advertisement;
using UnityEngine;

public class AdvertisementPlatformData : ScriptableObject
{
    [Type(typeof(AdvertisementPlayer))]
    public string platfromType = "";

    [SerializeField] public string token = "";

    [SerializeField] public List<string> zoneIds = new List<string>();
}
