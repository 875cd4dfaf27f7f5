/*
 * Lookups over the database's team dictionaries that return null for an unknown team ID instead of
 * throwing, with the kit lookup going through the team-kit lookup so that an unknown team also
 * yields null.
 */
using FOX3api;

public static class AssetBundleMasterDatabaseExtensions
{
    public static ClientTeamKit GetClientTeamKit(this AssetBundleMasterDatabase db, int teamID)
    {
        if (!db.ClientTeamKits.ContainsKey(teamID)) return null;
        return db.ClientTeamKits[teamID];
    }

    public static ClientKit GetClientKit(this AssetBundleMasterDatabase db, int teamID, ConfigKitType kitType)
    {
        var clientTeamKit = db.GetClientTeamKit(teamID);
        if (clientTeamKit == null) return null;
        // Only the team is null-checked here, so a kit type missing from ClientKits is left to
        // that collection's own indexer.
        return clientTeamKit.ClientKits[kitType];
    }

    public static ClientPlayerTeam GetClientPlayerTeam(this AssetBundleMasterDatabase db, int teamID)
    {
        if (!db.ClientPlayerTeams.ContainsKey(teamID)) return null;
        return db.ClientPlayerTeams[teamID];
    }
}
