/// APPLICATION MODEL
/// Holds what the menu hands to the game across a scene load
public static class ApplicationModel {
    public static bool campaignMenu;
    public static bool setDiff;
    public static bool tutorial;
    public static bool campaign;
    public static bool daily;
    public static int gameDiff;
    public static int campaignMission;
}
