/// <summary>
/// Resource path prefixes that the WaveConfigMaker base uses to load minion room levels and bullet
/// patterns.
/// </summary>
public class MinionConfigMaker : WaveConfigMaker {
    public MinionConfigMaker() {}

    protected override string getFilePrefix() {
        return "Levels" + "/" + "MinionRooms" + "/";
    }

    protected override string getShootPatternFilePrefix() {
        return  "Config" + "/" + "BulletPatterns" + "/";
    }
}
