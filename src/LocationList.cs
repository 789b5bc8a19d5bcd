/// <summary>
/// Holds one location's name and description plus up to ten role names, each with its own
/// description, all as serializable strings.
/// </summary>
[System.Serializable]
public class LocationList {
    public string Name;
    public string Description;
    /// <summary>
    /// RoleN pairs with the DescriptionN of the same number; the ten pairs sit in separate numbered
    /// fields, not an array, so each slot is reached by its own name.
    /// </summary>
    public string Role1;
    public string Description1;
    public string Role2;
    public string Description2;
    public string Role3;
    public string Description3;
    public string Role4;
    public string Description4;
    public string Role5;
    public string Description5;
    public string Role6;
    public string Description6;
    public string Role7;
    public string Description7;
    public string Role8;
    public string Description8;
    public string Role9;
    public string Description9;
    public string Role10;
    public string Description10;

    /// <summary>
    /// Starts every field as an empty string, so a new entry holds no nulls and unused role pairs
    /// stay empty.
    /// </summary>
    public LocationList () {
        Name = string.Empty;
        Description = string.Empty;
        Role1 = string.Empty;
        Description1 = string.Empty;
        Role2 = string.Empty;
        Description2 = string.Empty;
        Role3 = string.Empty;
        Description3 = string.Empty;
        Role4 = string.Empty;
        Description4 = string.Empty;
        Role5 = string.Empty;
        Description5 = string.Empty;
        Role6 = string.Empty;
        Description6 = string.Empty;
        Role7 = string.Empty;
        Description7 = string.Empty;
        Role8 = string.Empty;
        Description8 = string.Empty;
        Role9 = string.Empty;
        Description9 = string.Empty;
        Role10 = string.Empty;
        Description10 = string.Empty;
    }
}
