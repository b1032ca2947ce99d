/*
 * Serializable payload used as the JsonUtility activation request body and to read the server's
 * reply. JsonUtility maps these public field names to JSON keys, so renaming a field changes the
 * data sent and read.
 */
using System;

[Serializable]
public class LicenseData
{
    public string licenseKey;
    public string currentDate;
    public string programType;
    public string storeName;
    public string purchaseDate;
    public string expirationDate;

    public LicenseData(string key, string date, string program, string store, string initial, string expiration)
    {
        licenseKey = key;
        currentDate = date;
        programType = program;
        storeName = store;
        purchaseDate = initial;
        expirationDate = expiration;
    }
}
