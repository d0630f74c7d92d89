/*
 * Makes a DateTime storable by Unity serialization by mirroring it in the _dateTime string field,
 * and converts implicitly to and from DateTime.
 */
using System;
using System.Globalization;
using UnityEngine;

[Serializable]
public class UDateTime : ISerializationCallbackReceiver
{
    public DateTime dateTime;
    [SerializeField]
    private string _dateTime;

    public static implicit operator DateTime(UDateTime udt)
    {
        return udt.dateTime;
    }

    public static implicit operator UDateTime(DateTime dt)
    {
        return new UDateTime()
        {
            dateTime = dt
        };
    }

    public void OnAfterDeserialize()
    {
        // If the string does not parse, TryParse leaves dateTime as DateTime.MinValue.
        DateTime.TryParse(_dateTime, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dateTime);
    }
    public void OnBeforeSerialize()
    {
        // Saved in the round-trip format, which OnAfterDeserialize parses back under any culture.
        _dateTime = dateTime.ToString("o", CultureInfo.InvariantCulture);
    }
}
