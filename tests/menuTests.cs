using System.Linq;
using UnityEngine;
using Xunit;

public class menuTests : playing {
	[Fact]
	public void Start_fills_jb_from_the_data_files_and_shows_the_player() {
		player.Start();
		Assert.Equal(52, jb.defaultDeck.Count);
		Assert.Equal("J", jb.defaultDeck[9]);
		Assert.Equal(14, jb.defaultDeckValue[51]);
		Assert.Equal(3, jb.defaultDeckSuit[39]);
		Assert.True(jb.defaultDeckSpecial[12]);
		Assert.Equal(100, jb.cardChance[0]);
		Assert.Equal(50, jb.currPerStar);
		Assert.Equal(40, jb.playerDeckCurrent.Sum());
	}
}
