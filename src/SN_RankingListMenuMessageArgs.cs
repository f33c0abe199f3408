/// <summary>
/// Argument of scene_manager_script.SN_XMLRanking: the ranking text goes in, the three tracks'
/// names and scores come out, paired by index.
/// </summary>
public class SN_RankingListMenuMessageArgs {
	public string unparsedData;
	public string[] rankName1;
	public string[] rankScore1;
	public string[] rankName2;
	public string[] rankScore2;
	public string[] rankName3;
	public string[] rankScore3;
}
