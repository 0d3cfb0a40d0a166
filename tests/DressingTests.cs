// Scene dressing that follows the game's state: the level's decoration set, the hard-level looks, the mascot's animations by level type.
using System.Collections.Generic;
using System.Linq;
using Host;
using StandIn;
using UnityEngine;
using Xunit;

public class DressingTests
{
	// The sets hold levels 1-4 (Reef) and 5-8 (Wreck), bounds included; any other level has the default set (Sea).
	[Theory]
	[InlineData(4, "Reef")]
	[InlineData(5, "Wreck")]
	[InlineData(8, "Wreck")]
	[InlineData(9, "Sea")]
	public void TheGameSceneHoldsTheDecorationSetWhoseRangeCoversTheLevel(int number, string set)
	{
		using (new HostHarness())
		{
			Session s = GameTests.Play(GameTests.Level(number: number));
			string[] sets = s.Execute("list Decoration/").Split('\n').Select(l => l.Split(' ')[1]).Where(p => p.Count(c => c == '/') == 2).ToArray();
			Assert.Equal(new[] { "Game/Decoration/" + set + "(Clone)" }, sets);
			Assert.NotNull(GameTests.Shown(s, "Decoration/" + set + "(Clone)/Bubble/Wobble/Shape"));
		}
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void HardLevelsShowTheirSpritesAndObjectsOthersDoNot(bool hard)
	{
		using (new HostHarness())
		{
			Session s = GameTests.Play(GameTests.Level(number: 3, hard: hard));
			Assert.Equal(hard ? "Hard level" : null, GameTests.Shown(s, "Hud/HardLevel/Badge"));
			Assert.Equal(hard ? "" : null, GameTests.Shown(s, "Hud/HardLevel/Skulls"));
			string suffix = hard ? "Hard" : "";
			Assert.Equal("Background" + suffix, Object.FindObjectOfType<HardLevelSpritesOverride>().sRenderer.sprite.name);
			Assert.Equal("Circle" + suffix, Object.FindObjectOfType<HardLevelsObjectsManager>().circle.sprite.name);
		}
	}

	// Over a minute and a half the mascot plays its idle (any level) and the animation of the level's type, never another type's.
	[Theory]
	[InlineData(LevelType.Score, new[] { "Crab" })]
	[InlineData(LevelType.Ice, new[] { "Crab", "Scarf" })]
	public void TheMascotPlaysOnlyTheAnimationsOfAnyTypeOrTheLevelsType(LevelType type, string[] expected)
	{
		using (new HostHarness())
		{
			UnityEngine.Random.InitState(7);
			GameTests.Play(GameTests.Level((int)type, number: 3));
			AnimationToPlay[] animations = Object.FindObjectOfType<PlayRandomAnimation>().animationsToPlay;
			Assert.Equal(4, animations.Length);
			HashSet<string> played = new HashSet<string>();
			for (int frame = 0; frame < 30 * 90; frame++)
			{
				Player.Frame();
				played.UnionWith(animations.Where(a => a.animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1).Select(a => a.animator.name));
			}
			Assert.Equal(expected, played.OrderBy(n => n));
		}
	}
}
