/*
 * Feeds scene_manager_script.SN_XMLRanking a ranks text with three rank blocks and checks that
 * each block fills its own name and score lists in document order. A second call on the same
 * manager, with a fresh args object, shows that empty blocks give empty lists and that nothing
 * carries over from the first call.
 */
using Xunit;

// Job 5's rule: scene_manager_script's SN_XMLRanking message turns the ranks server's text into six lists.
public class RankingTests
{
	[Fact]
	public void RankingTextFillsTheSixListsInOrderAndANewOneReplacesIt()
	{
		var manager = new scene_manager_script();
		// Blocks hold a name and score pair for each entry, and rank2 holds a single entry to
		// cover the one-element case.
		var args = new SN_RankingListMenuMessageArgs { unparsedData = "<ranks><rank1><name>Ann</name><score>61.5</score><name>Bob</name><score>70.25</score></rank1>"
			+ "<rank2><name>Cy</name><score>80</score></rank2>"
			+ "<rank3><name>Di</name><score>90.125</score><name>Ed</name><score>95</score></rank3></ranks>" };
		manager.SN_XMLRanking(args);
		Assert.Equal(new[] { "Ann", "Bob" }, args.rankName1);
		// Scores come back as the exact strings in the text, so "61.5" and "90.125" are kept as
		// they are.
		Assert.Equal(new[] { "61.5", "70.25" }, args.rankScore1);
		Assert.Equal(new[] { "Cy" }, args.rankName2);
		Assert.Equal(new[] { "80" }, args.rankScore2);
		Assert.Equal(new[] { "Di", "Ed" }, args.rankName3);
		Assert.Equal(new[] { "90.125", "95" }, args.rankScore3);

		// Empty rank1 and rank3 elements must give empty lists.
		args = new SN_RankingListMenuMessageArgs { unparsedData = "<ranks><rank1></rank1><rank2><name>Zoe</name><score>50</score></rank2><rank3></rank3></ranks>" };
		manager.SN_XMLRanking(args);
		Assert.Empty(args.rankName1);
		Assert.Empty(args.rankScore1);
		Assert.Equal(new[] { "Zoe" }, args.rankName2);
		Assert.Equal(new[] { "50" }, args.rankScore2);
		Assert.Empty(args.rankName3);
		Assert.Empty(args.rankScore3);
	}
}
