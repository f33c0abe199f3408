using UnityScript.Lang;
using Xunit;

// Job 5's rule: scene_manager_script.XMLRanking turns the ranks server's text into six lists.
public class RankingTests
{
	[Fact]
	public void RankingTextFillsTheSixListsInOrderAndANewOneReplacesIt()
	{
		scene_manager_script.XMLRanking("<ranks><rank1><name>Ann</name><score>61.5</score><name>Bob</name><score>70.25</score></rank1>"
			+ "<rank2><name>Cy</name><score>80</score></rank2>"
			+ "<rank3><name>Di</name><score>90.125</score><name>Ed</name><score>95</score></rank3></ranks>");
		Assert.Equal(new[] { "Ann", "Bob" }, Strings(scene_manager_script.rankName1));
		Assert.Equal(new[] { "61.5", "70.25" }, Strings(scene_manager_script.rankScore1));
		Assert.Equal(new[] { "Cy" }, Strings(scene_manager_script.rankName2));
		Assert.Equal(new[] { "80" }, Strings(scene_manager_script.rankScore2));
		Assert.Equal(new[] { "Di", "Ed" }, Strings(scene_manager_script.rankName3));
		Assert.Equal(new[] { "90.125", "95" }, Strings(scene_manager_script.rankScore3));

		scene_manager_script.XMLRanking("<ranks><rank1></rank1><rank2><name>Zoe</name><score>50</score></rank2><rank3></rank3></ranks>");
		Assert.Empty(Strings(scene_manager_script.rankName1));
		Assert.Empty(Strings(scene_manager_script.rankScore1));
		Assert.Equal(new[] { "Zoe" }, Strings(scene_manager_script.rankName2));
		Assert.Equal(new[] { "50" }, Strings(scene_manager_script.rankScore2));
		Assert.Empty(Strings(scene_manager_script.rankName3));
		Assert.Empty(Strings(scene_manager_script.rankScore3));
	}

	static string[] Strings(Array list)
	{
		return (string[])list.ToBuiltin(typeof(string));
	}
}
