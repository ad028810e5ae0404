/*
 * Drives the whole game through Game.Command strings such as play, wait, key, swipe, touch, hit,
 * land, fall and event, using the Scene helpers, and checks the runner's actions and Rigidbody
 * velocity, the generated tracks, obstacles and backgrounds, and the saved score. Most tests begin
 * with Scene.Fresh, so PlayerPrefs start empty. Chances then sets every possibility and seeds
 * Random with 7, so each test generates the same level. Vectors such as (7, 5, 0) for a plain jump
 * are the game's tuned values as the tests expect them.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RunTests
{
	[Fact]
	public void SetFinitAnimationSetsTheBoolAndPutsItBackAfterItsDelay()
	{
		Engine.Clear();
		Animator anim = new GameObject("Animated", typeof(Animator)).GetComponent<Animator>();
		MecanimHelper.SetFinitAnimation(anim, "jump", true, 0.1f);
		Assert.True(anim.GetBool("jump"));
		// 0.05 s is still before the 0.1 s delay; after the next frame 0.11 s have passed, so the
		// bool must be back to false.
		Engine.Frame(0.05f);
		Assert.True(anim.GetBool("jump"));
		Engine.Frame(0.06f);
		Assert.False(anim.GetBool("jump"));
	}

	[Fact]
	public void DifficultyRisesByATenthEveryThirtySeconds()
	{
		Game game = Scene.Fresh();
		game.Run("play", "wait 1");
		// After a second of play every possibility is 0.1; thirty more seconds add exactly one
		// tenth, giving 0.2, compared to three decimals.
		Assert.All(game.generator.possibilities, p => Assert.Equal(0.1f, p.value, 3));
		game.Run("wait 30");
		Assert.All(game.generator.possibilities, p => Assert.Equal(0.2f, p.value, 3));
	}

	[Fact]
	public void TracksAndBackgroundsAppearAheadOfTheSelectedRunnerAndGoBehindIt()
	{
		// A stored score of 500 lets next and buy pick another runner before play, so the checks
		// follow whichever runner is selected.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("scores", 500);
		Game game = new Game();
		game.Run("next", "buy", "play");
		// A gap chance of 1 and a height chance of 0 put a gap at every join while keeping the
		// height.
		game.Chances(1f, 0f, 0f, 0f);
		game.Run("wait 10");
		TrackBehaviour[] tracks = Object.FindObjectsOfType<TrackBehaviour>();
		float x = game.Runner.transform.position.x;
		Assert.True(tracks.Length > 1);
		// The oldest remaining track may lie at most trackSpawnDistance behind the runner, with
		// 0.2 to spare, and the newest must end beyond that distance ahead.
		Assert.True(tracks[0].endPos.position.x >= x - game.generator.trackSpawnDistance - 0.2f);
		Assert.True(tracks[tracks.Length - 1].endPos.position.x > x + game.generator.trackSpawnDistance);
		for (int i = 1; i < tracks.Length; i++)
		{
			// Each gap measures 1 to 2 units, with equal heights either side and every track at z
			// = 2.
			Assert.InRange(tracks[i].startPos.position.x - tracks[i - 1].endPos.position.x, 1f, 2f);
			Assert.Equal(tracks[i - 1].endPos.position.y, tracks[i].startPos.position.y);
			Assert.Equal(2f, tracks[i].transform.position.z);
		}
		// After a jump to x = 1000, one second must be enough to drop backgrounds left far behind
		// and to fill the space ahead of the runner.
		game.Runner.transform.position = new Vector3(1000f, 0f, 2f);
		game.Run("wait 1");
		float[] backgrounds = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Background(Clone)").Select(t => t.position.x).ToArray();
		Assert.True(backgrounds.Min() >= 1000f - 2 * game.generator.backgroundSpawnDistance);
		Assert.True(backgrounds.Max() > 1000f + game.generator.backgroundSpawnDistance);
	}

	[Fact]
	public void AStepUpPlacesAWallRunObstacleOfItsHeightAndNeverComesWithAGap()
	{
		Game game = Scene.Fresh();
		game.Run("play");
		// Height chance 1 with no gaps means each join meets at the same x, and each rising join
		// carries exactly one wall-run trigger at the join whose height is the step in whole
		// units, so a step of 2 gives height 2; drops carry none.
		game.Chances(0f, 1f, 0f, 0f);
		game.Run("wait 12");
		TrackBehaviour[] tracks = Object.FindObjectsOfType<TrackBehaviour>();
		UniqJumpTrigger[] walls = Object.FindObjectsOfType<UniqJumpTrigger>();
		int stepsUp = 0;
		for (int i = 1; i < tracks.Length; i++)
		{
			Vector3 join = tracks[i - 1].endPos.position;
			float step = tracks[i].startPos.position.y - join.y;
			Assert.Equal(join.x, tracks[i].startPos.position.x);
			UniqJumpTrigger[] atJoin = walls.Where(w => w.transform.position.x == join.x && w.transform.position.y == join.y).ToArray();
			Assert.Equal(step > 0f ? 1 : 0, atJoin.Length);
			stepsUp += atJoin.Length;
			Assert.All(atJoin, w => Assert.Equal((int)step, w.height));
		}
		Assert.True(stepsUp > 0);

		float lastEnd = tracks[tracks.Length - 1].endPos.position.x;
		// With both gap and height chances at 1, the second remaining track must begin past the
		// earlier last end and every join must go down.
		game.Chances(1f, 1f, 0f, 0f);
		game.Run("wait 12");
		tracks = Object.FindObjectsOfType<TrackBehaviour>();
		Assert.True(tracks[1].startPos.position.x > lastEnd);
		for (int i = 1; i < tracks.Length; i++)
		{
			Assert.True(tracks[i].startPos.position.y < tracks[i - 1].endPos.position.y);
		}
		// The trigger count is unchanged, so no step up came with a gap.
		Assert.Equal(walls.Length, Object.FindObjectsOfType<UniqJumpTrigger>().Length);
	}

	[Fact]
	public void ObstaclesTakeEveryPointButTheFirstUpToTheSegmentsOwnChanceAndCarryCapsules()
	{
		Game game = Scene.Fresh();
		// Track B gets obstaclePossibility 0, so it must carry no obstacles even with an obstacle
		// chance of 1.
		game.generator.trackObjects[1].obstaclePossibility = 0f;
		game.Run("play");
		game.Chances(0f, 0f, 1f, 1f);
		game.Run("wait 1");
		// A second after the chances change no obstacle is present yet.
		Assert.Empty(Object.FindObjectsOfType<ObstacleBehaviour>());
		game.Run("wait 8");
		TrackBehaviour[] tracks = Object.FindObjectsOfType<TrackBehaviour>();
		Assert.Contains(tracks, t => t.name == "Track A(Clone)");
		foreach (TrackBehaviour track in tracks)
		{
			ObstacleBehaviour[] obstacles = track.GetComponentsInChildren<ObstacleBehaviour>();
			if (track.name == "Track B(Clone)")
			{
				Assert.Empty(obstacles);
				continue;
			}
			// Every obstacle point but the first holds one obstacle, in the same x order, and each
			// obstacle's capsule points carry a Rotation at the same heights.
			Assert.Equal(track.obstacleTransforms.Skip(1).Select(p => p.position.x), obstacles.Select(o => o.transform.position.x));
			Assert.All(obstacles, o => Assert.Equal(o.capsulePositions.Select(p => p.position.y), o.GetComponentsInChildren<Rotation>().Select(c => c.transform.position.y)));
		}
	}

	[Theory]
	[InlineData("key up", "key down")]
	[InlineData("swipe up", "swipe down")]
	[InlineData("touch up", "touch down")]
	public void EachInputJumpsAndRollsFromTheGroundOnly(string jump, string roll)
	{
		Game game = Scene.Fresh();
		// Key, swipe and touch forms must act alike; a roll from the ground is a free roll.
		game.Run("play", "land", roll);
		Assert.Equal(ActionType.FreeRoll, game.Runner.currentActionType);
		// The 0.4 s wait lets the roll pass, so the jump starts from the ground with velocity (7,
		// 5, 0).
		game.Run("wait 0.4", jump);
		Assert.True(game.Runner.InAir);
		Assert.Equal(new Vector3(7f, 5f, 0f), game.Velocity());
		// A roll in mid-air must not act, so the action stays None.
		game.Run(roll);
		Assert.Equal(ActionType.None, game.Runner.currentActionType);
	}

	[Fact]
	public void ASprintJumpKeepsItsBonusOnceAndLeftEndsTheSprint()
	{
		Game game = Scene.Fresh();
		game.Run("play", "land", "key right", "key up");
		// A sprint jump adds 3 across and 1 up to the plain (7, 5) jump, and the sprint bool goes
		// off once it is spent.
		Assert.Equal(new Vector3(10f, 6f, 0f), game.Velocity());
		Assert.False(game.Runner.anim.GetBool("sprint"));
		// Left straight after right ends the sprint, so the next jump is plain again.
		game.Run("land", "key right", "key left", "key up");
		Assert.Equal(new Vector3(7f, 5f, 0f), game.Velocity());
	}

	[Fact]
	public void AWallRunTriggerAsksForASwipeUpAndTheJumpRunsOntoItUntilTheRunResumes()
	{
		Game game = Scene.Fresh();
		game.Run("play", "land", "hit WallRun");
		Assert.True(game.gm.swipeUpHint.activeSelf);
		// Raising the trigger by 2 sets the height the runner must climb to while running on the
		// wall.
		Object.FindObjectsOfType<UniqJumpTrigger>().Single(t => t.name == "WallRun").transform.position += new Vector3(0f, 2f, 0f);
		game.Run("key up");
		Assert.Equal(ActionType.WallRun, game.Runner.currentActionType);
		Assert.True(game.Runner.anim.GetBool("wallRun"));
		// The wall run lasts while the Wall_Run animation plays and ends within 0.1 s of
		// Run_Forward starting.
		game.Runner.anim.Play("Wall_Run");
		game.Run("wait 0.5");
		Assert.InRange(game.Runner.transform.position.y, 1.8f, 2.01f);
		Assert.Equal(ActionType.WallRun, game.Runner.currentActionType);
		game.Runner.anim.Play("Run_Forward");
		game.Run("wait 0.1");
		Assert.Equal(ActionType.None, game.Runner.currentActionType);
		// Leaving the trigger hides the swipe-up hint.
		game.Run("leave");
		Assert.False(game.gm.swipeUpHint.activeSelf);
	}

	[Fact]
	public void ARollTriggerAsksForASwipeDownBlocksOthersWhileRollingAndAutopilotActsOnContact()
	{
		Game game = Scene.Fresh();
		game.Run("play", "land", "hit Roll");
		Assert.True(game.gm.swipeDownHint.activeSelf);
		// While rolling, another trigger neither changes the action nor shows its hint.
		game.Run("key down", "hit WallRun");
		Assert.Equal(ActionType.Roll, game.Runner.currentActionType);
		Assert.False(game.gm.swipeUpHint.activeSelf);
		game.Run("leave");
		Assert.False(game.gm.swipeDownHint.activeSelf);
		// With autopilot on, contact alone starts the box jump without any input.
		game.Run("wait 0.4", "autopilot on", "hit BoxJump");
		Assert.Equal(ActionType.BoxJump, game.Runner.currentActionType);
		Assert.True(game.Runner.anim.GetBool("boxJump"));
	}

	[Fact]
	public void AnActionTriggerMetMidJumpNeitherActsNorLandsTheRunner()
	{
		Game game = Scene.Fresh();
		// Both the jump trigger and the key up come before the wall-run contact, so the runner is
		// already in the air when it arrives.
		game.Run("play", "land", "hit Jump", "key up", "hit WallRun");
		Assert.Equal(ActionType.Jump, game.Runner.currentActionType);
		Assert.True(game.Runner.InAir);
	}

	[Fact]
	public void AutopilotRollsUnderARollTriggerOnContactAndWhileInsideIt()
	{
		Game game = Scene.Fresh();
		// Autopilot must roll both when contact comes after it is switched on and when the runner
		// is already inside the trigger, and rolling shows a zero velocity.
		game.Run("play", "land", "autopilot on", "hit Roll");
		Assert.Equal(ActionType.Roll, game.Runner.currentActionType);
		Assert.True(game.Runner.anim.GetBool("roll"));
		Assert.Equal(Vector3.zero, game.Velocity());
		game = Scene.Fresh();
		game.Run("play", "land", "hit Roll", "autopilot on", "wait 0.1");
		Assert.Equal(ActionType.Roll, game.Runner.currentActionType);
		Assert.Equal(Vector3.zero, game.Velocity());
	}

	[Fact]
	public void AStarAddsAHundredToTheLevelAndIsTaken()
	{
		Game game = Scene.Fresh();
		// A star adds 100 to the level score, updates the score text and is destroyed.
		game.Run("play", "hit star");
		Assert.Equal(100, game.gm.ScoresOnCurrentLevel);
		Assert.Equal("100", game.gm.TextScores.text);
		Assert.Empty(Object.FindObjectsOfType<Rotation>());
	}

	[Fact]
	public void AnObstacleOnAPlainRunKillsAndSavesTheScoreOnce()
	{
		Game game = Scene.Fresh();
		// Death hides the runner, shows the rag doll with the runner's own velocity, here 7
		// across, points the camera at it and opens the lose panel.
		game.Run("play", "hit star", "land", "key up", "hit obstacle");
		Player runner = game.Runner;
		Assert.True(runner.IsDead);
		Assert.False(runner.gameObject.activeSelf);
		Assert.True(runner.RagDoll.activeSelf);
		Assert.Equal(7f, runner.RagDoll.GetComponent<Rigidbody>().velocity.x);
		Assert.Equal(runner.GetComponent<Rigidbody>().velocity, runner.RagDoll.GetComponent<Rigidbody>().velocity);
		Assert.Same(runner.RagDoll.transform, game.cam.target);
		Assert.True(game.gm.losePanel.activeSelf);
		// A later fall must not save again, so the stored score stays 100 rather than 200.
		game.Run("fall", "wait 1");
		Assert.Equal(100, PlayerPrefs.GetInt("scores"));
	}

	[Fact]
	public void DuringAFreeRollOnlyTheTrackKillsAndDuringOtherActionsNothingDoes()
	{
		Game game = Scene.Fresh();
		// A free roll survives an obstacle, yet its front FailProvider collider touching the track
		// still kills.
		game.Run("play", "land", "key down", "hit obstacle");
		Assert.False(game.Runner.IsDead);
		Collider front = game.Runner.GetComponentInChildren<FailProvider>().GetComponent<Collider>();
		Collider track = Object.FindObjectOfType<TrackBehaviour>().GetComponent<Collider>();
		game.Contact(front, track);
		Assert.True(game.Runner.IsDead);

		game = Scene.Fresh();
		// During a jump over, even the front collider touching the track does not kill.
		game.Run("play", "land", "hit JumpOver", "key up", "hit obstacle");
		Assert.Equal(ActionType.JumpOver, game.Runner.currentActionType);
		front = game.Runner.GetComponentInChildren<FailProvider>().GetComponent<Collider>();
		game.Contact(front, Object.FindObjectOfType<TrackBehaviour>().GetComponent<Collider>());
		Assert.False(game.Runner.IsDead);
	}

	[Fact]
	public void AFallLosesAndAWinWinsEachSavingTheLevelsScore()
	{
		Game game = Scene.Fresh();
		// The second fall must not save again, so the score is 100.
		game.Run("play", "hit star", "fall", "fall");
		Assert.True(game.gm.losePanel.activeSelf);
		Assert.Equal(100, PlayerPrefs.GetInt("scores"));
		// This Game keeps the saved 100, and the win adds the level's 100 to make 200.
		game = new Game();
		game.Run("play", "hit star", "hit win");
		Assert.True(game.gm.winPanel.activeSelf);
		Assert.Equal(200, PlayerPrefs.GetInt("scores"));
	}

	[Fact]
	public void AnimationEventsSetTheirAnimationTimes()
	{
		Game game = Scene.Fresh();
		// Each animation event copies its own timer into AnimTime, so three distinct values show
		// which timer each event used.
		game.Runner.AnimTimerJump = 0.7f;
		game.Runner.AnimTimerJumpOnBox = 0.8f;
		game.Runner.AnimTimerRoll = 0.9f;
		game.Run("play", "event StartUniqJump");
		Assert.Equal(0.7f, game.Runner.AnimTime);
		game.Run("event StartUniqJumpOnBox");
		Assert.Equal(0.8f, game.Runner.AnimTime);
		game.Run("event UniqRoll");
		Assert.Equal(0.9f, game.Runner.AnimTime);
	}
}
