/*
 * Device identity helpers. GetDeviceId returns an identifier stored earlier through SetDeviceId,
 * and null until then. GetHexDeviceId reads raw identifier bytes from the phone's extended device
 * properties and formats them as lower-case hex pairs. GetDeviceName reads the name from
 * DeviceStatus.
 */
using System;
using Microsoft.Phone.Info;

/// <summary>
/// General device statistics.
/// </summary>
static class DeviceInfo
{
    /// <summary>
    /// Shared by all callers; set only through SetDeviceId.
    /// </summary>
    private static string s_UDID;

    /// <summary>
    /// Setter for the device's unique device identifier.
    /// </summary>
    /// <param name="udid">The unique device identifier.</param>
    public static void SetDeviceId(string udid)
    {
        s_UDID = udid;
    }

    /// <summary>
    /// Formats an 8-bit unsigned integer in hexadecimal and returns its last two characters.
    /// </summary>
    /// <param name="intVal">An 8-bit unsigned integer.</param>
    /// <returns>A two-character substring corresponding to the integer.</returns>
    private static string IntValToHexString(byte intVal)
    {
        // A looked-up prefix is prepended so that a one-digit hex result still has two characters
        // to take from the end. Byte 255 formats as "ff" and yields "ff".
        string temp = StringResolver.LookupString(-1662083201) + Convert.ToString(intVal, 16);
        return temp.Substring(temp.Length - 2, 2);
    }

    /// <summary>
    /// Retrieves the stored unique device identifier.
    /// </summary>
    /// <returns>The unique device identifier in string format.</returns>
    public static string GetDeviceId()
    {
        return s_UDID;
    }

    /// <summary>
    /// Retrieves the unique device identifier from device properties and formats it as a string.
    /// </summary>
    /// <returns>The unique device identifier in string format.</returns>
    public static string GetHexDeviceId()
    {
        // The property must be a byte array of at least six bytes, or the cast or the indexing
        // throws. Only the first six bytes are used, joined by a looked-up separator.
        byte[] udid = (byte[])DeviceExtendedProperties.GetValue(StringResolver.LookupString(-1662083209));
        return IntValToHexString(udid[0]) + StringResolver.LookupString(-1662090952) + IntValToHexString(udid[1]) + StringResolver.LookupString(-1662090952) + IntValToHexString(udid[2]) + StringResolver.LookupString(-1662090952) + IntValToHexString(udid[3]) + StringResolver.LookupString(-1662090952) + IntValToHexString(udid[4]) + StringResolver.LookupString(-1662090952) + IntValToHexString(udid[5]);
    }

    /// <summary>
    /// Retrieves the device name.
    /// </summary>
    /// <returns>The device name.</returns>
    public static string GetDeviceName()
    {
        return Microsoft.Phone.Info.DeviceStatus.DeviceName;
    }
}
