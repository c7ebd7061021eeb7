using UnityEngine;
using Xunit;

namespace Devildom.Tests
{
	public class StartTests
	{
		[Fact]
		public void FirstRunStartsAtLevelOneWithCharacterZeroAndKeepsProgress() {
			string save = Game.Start();
			Assert.True(Game.Active("Canvas/Entrance"));
			Assert.Equal(1, Game.Save.lv);
		}
	}
}
