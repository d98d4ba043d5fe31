/*
 * Tests small scene scripts one at a time: each is added to a bare GameObject, frames are run, and
 * the test checks positions, scales, labels, log output or recorded calls. ContactRecorder
 * implements both forwarded-contact interfaces and records each call as a string. That lets
 * ContactDelegator's choice of which messages to forward be compared as a single list. Other tests
 * cover the dialog queue in AVDialogBox and AVMsgBox, and the platform wrappers, whose Instance
 * properties return one fixed object and whose Android-side statics record what was sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SmallBehaviourTests : GameTest
{
	// A script taking contacts forwarded from another object, as a weapon takes its part's.
	public class ContactRecorder : MonoBehaviour, IContactDelegate2DCollision, IContactDelegate2DTrigger
	{
		/// <summary>
		/// Each entry is "&lt;message&gt; &lt;forwarding object&gt; &lt;contact kind&gt;", in the
		/// order received.
		/// </summary>
		public List<string> heard = new List<string>();
		/// <summary>
		/// The contact kind is chosen by runtime type. A Collision2D from the object named Ball on
		/// collision enter gives "CollisionEnter Ball collision", and a Collider2D gives
		/// "collider".
		/// </summary>
		void Hear(string what, GameObject o, object contact) { heard.Add(what + " " + o.name + " " + (contact is Collision2D ? "collision" : "collider")); }
		public void ForwardedOnCollisionEnter2D(GameObject o, Collision2D c) { Hear("CollisionEnter", o, c); }
		public void ForwardedOnCollisionStay2D(GameObject o, Collision2D c) { Hear("CollisionStay", o, c); }
		public void ForwardedOnCollisionExit2D(GameObject o, Collision2D c) { Hear("CollisionExit", o, c); }
		public void ForwardedOnTriggerEnter2D(GameObject o, Collider2D c) { Hear("TriggerEnter", o, c); }
		public void ForwardedOnTriggerStay2D(GameObject o, Collider2D c) { Hear("TriggerStay", o, c); }
		public void ForwardedOnTriggerExit2D(GameObject o, Collider2D c) { Hear("TriggerExit", o, c); }
	}

	/// <summary>
	/// Creates a new object at the given local position and adds T to it. The object is active, so
	/// T wakes straight away.
	/// </summary>
	static T Make<T>(string name, float x, float y) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go.AddComponent<T>();
	}

	[Fact]
	public void SmallBehavioursMoveAndReportAsFramesRun()
	{
		MainScene scene = Play();
		ArrowAnimator arrow = Make<ArrowAnimator>("Arrow", 1f, 2f);
		// The arrow is turned 90 degrees about z. After 20 frames it has moved along x, staying
		// within 0.2 of its start, while y stays at 2.
		arrow.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
		TargetPulser pulser = Make<TargetPulser>("Target", 0f, 0f);
		ThrobberRotater throbber = Make<ThrobberRotater>("Throbber", 0f, 0f);
		// FPSCounter writes into a tk2dTextMesh on its own object, so the text mesh is created
		// first and the counter is added beside it.
		FPSCounter fps = Make<tk2dTextMesh>("FPS", 0f, 0f).gameObject.AddComponent<FPSCounter>();
		CoinPositionController coin = Make<CoinPositionController>("Coin", 3f, 1f);
		coin.coinText = scene.coinLabel;
		// The coin is placed from the coin label's layout, and xOffset is added to the x it
		// computes.
		coin.xOffset = 0.5f;
		GameObject bounds = new GameObject("Bounds");
		bounds.SetActive(false);
		bounds.AddComponent<StretchBounds>().cam = Make<tk2dCamera>("Camera", 0f, 0f);
		// The camera is assigned while the object is inactive. Activating it applies the scale at
		// once, with no frame needed, and the next line checks that scale.
		bounds.SetActive(true);
		Assert.Equal(new Vector3(1.2f, 6.4f / 4.8f, 1f), bounds.transform.localScale);

		EngineHost.RunFrames(20);
		Assert.Equal(2f, arrow.transform.localPosition.y, 4);
		Assert.InRange(arrow.transform.localPosition.x, 0.8f, 1.2f);
		Assert.NotEqual(1f, arrow.transform.localPosition.x);
		Vector3 scale = pulser.transform.localScale;
		Assert.True(scale.x == scale.y && scale.z == 1f && scale.x > 1f && scale.x <= 1.2f);
		Assert.Equal(240f, throbber.transform.localEulerAngles.z, 2);
		// With zero coins shown, the coin sits at x -0.18, plus the 0.5 offset.
		Assert.Equal(-0.18f + 0.5f, coin.transform.localPosition.x, 4);
		Assert.Equal(0f, coin.transform.localPosition.y);

		scene.currency.AddCoins(1234);
		EngineHost.RunFrames(20);
		// After 1234 coins are added the coin moves to -0.9 plus the offset, so its position
		// follows the amount the label shows.
		Assert.Equal(-0.9f + 0.5f, coin.transform.localPosition.x, 4);
		Assert.Equal("FPS: 60", fps.GetComponent<tk2dTextMesh>().text);
		// By the end of 40 frames the counter both stores and displays 60.
		Assert.Equal(60, fps.FramesPerSec);
	}

	[Fact]
	public void ImageEffectsNeedAShaderAndDebugHelpersLog()
	{
		MainScene scene = Play();
		GrayscaleEffect plain = scene.mainCamera.gameObject.AddComponent<GrayscaleEffect>();
		GrayscaleEffect shaded = scene.hudCamera.gameObject.AddComponent<GrayscaleEffect>();
		shaded.shader = Shader.Find("Hidden/Grayscale Effect");
		EngineHost.RunFrame();
		// The effect with no shader turns itself off during the first frame, while the one with a
		// shader stays on.
		Assert.False(plain.enabled);
		Assert.True(shaded.enabled);
		shaded.Reset();
		// Reset turns the effect off and sets effectAmount back to 0.
		Assert.False(shaded.enabled);
		Assert.Equal(0f, shaded.effectAmount);

		Make<Collider2D>("Box", 30f, 30f);
		Make<ColliderDebugger>("Debugger", 0f, 0f);
		EngineHost.SetInput(new Vector3(30f, 30f, 0f));
		// With the pointer over the box's position, a frame logs that collider's name. With the
		// pointer away from it, no name is logged.
		Assert.Contains("Name = Box", Logged(() => EngineHost.RunFrame()));
		EngineHost.SetInput(new Vector3(-30f, -30f, 0f));
		Assert.DoesNotContain("Name =", Logged(() => EngineHost.RunFrame()));

		AVStopWatchProfiler profiler = new AVStopWatchProfiler("Spawn");
		// Stop logs the elapsed milliseconds. The pattern allows an exponent, because a very short
		// time may print in E notation.
		Assert.Matches(@"Profiler Stopping \[Spawn\]: [0-9.E-]+ ms", Logged(profiler.Stop));
	}

	[Fact]
	public void ContactDelegatorForwardsChosenMessagesAndRejectsBadDelegates()
	{
		GameObject ball = new GameObject("Ball");
		ContactRecorder flail = Make<ContactRecorder>("Flail", 0f, 0f);
		ContactDelegator d = ball.AddComponent<ContactDelegator>();
		d.collisionDelegate2D = d.triggerDelegate2D = flail;
		// Only collision enter, collision exit and trigger stay are switched on. Sending all six
		// 2D messages must therefore record just those three, in that order, each naming Ball as
		// the object that forwarded it.
		d.ForwardOnCollisionEnter2D = d.ForwardOnCollisionExit2D = d.ForwardOnTriggerStay2D = true;
		Collision2D hit = new Collision2D { gameObject = flail.gameObject };
		Collider2D other = Make<Collider2D>("Other", 0f, 0f);
		foreach (string message in new[] { "OnCollisionEnter2D", "OnCollisionStay2D", "OnCollisionExit2D" })
			ball.SendMessage(message, hit);
		foreach (string message in new[] { "OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerExit2D" })
			ball.SendMessage(message, other);
		Assert.Equal(new[] { "CollisionEnter Ball collision", "CollisionExit Ball collision", "TriggerStay Ball collider" }, flail.heard);

		d.collisionDelegate2D = null;
		// If forwarding is on but the delegate is null, sending the message throws instead of
		// being ignored.
		Assert.Throws<UnassignedReferenceException>(() => ball.SendMessage("OnCollisionEnter2D", hit));
		d.triggerDelegate2D = ball.AddComponent<TargetPulser>();
		// A delegate that does not implement the trigger interface throws a UnityException when a
		// trigger message is forwarded to it.
		Assert.Throws<UnityException>(() => ball.SendMessage("OnTriggerStay2D", other));
		d.ForwardOnTriggerEnter = true;
		Collider box = Make<BoxCollider>("Box", 0f, 0f);
		// 3D trigger forwarding has its own delegate. With that delegate unset the message throws,
		// and setting it to a recorder that only implements the 2D interfaces throws a
		// UnityException.
		Assert.Throws<UnassignedReferenceException>(() => ball.SendMessage("OnTriggerEnter", box));
		d.triggerDelegate3D = flail;
		Assert.Throws<UnityException>(() => ball.SendMessage("OnTriggerEnter", box));
	}

	[Fact]
	public void DialogBoxesShowInTurnAndAnswerTheirFunctions()
	{
		List<bool> answers = new List<bool>();
		AVDialogBox.showConfirmBox("In App Purchases", "Thank you");
		AVDialogBox.CreateYesNoBox("Quit", "Sure?", answers.Add);
		// Dialogs queue up: the second box is created straight away, but only the first one's
		// message shows until it is answered.
		Assert.Equal("Thank you", AVMsgBox.Message);
		AVMsgBox.Answer(AVMsgBoxResponse.OK);
		Assert.Equal("Sure?", AVMsgBox.Message);
		AVMsgBox.Answer(AVMsgBoxResponse.YES);
		AVDialogBox.CreateYesNoBox("Quit", "Really?", answers.Add);
		AVMsgBox.Answer(AVMsgBoxResponse.NO);
		// Each yes/no box calls its function once, with true for YES and false for NO.
		Assert.Equal(new[] { true, false }, answers);
		Assert.False(AVMsgBox.IsShowingDialog());
		EngineHost.RunFrame();
		// Once the last box is answered none are showing, and after one more frame no dialog box
		// objects are left.
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<AVDialogBox>());
	}

	[Fact]
	public void PlatformWrappersAnswerAsWritten()
	{
		MainScene scene = Play();
		float coins = scene.currency.coins;
		AVGameCenterUnity.Authenticate();
		AVGameCenterUnity.ShowLeaderboards();
		AVGameCenterUnity.ShowAchievements();
		AVGameCenterUnity.SendAchievement(100f, "Killer");
		AVGameCenterUnity.SendScore(10f, "Kills");
		// None of these calls opens a URL.
		Assert.Empty(EngineHost.OpenedUrls);

		AVTwitterUnity twitter = AVTwitterUnity.Instance;
		Assert.IsType<AVTwitterUnityAndroid>(twitter);
		// Instance is the Android subclass, and the same object is returned on every access.
		Assert.Same(twitter, AVTwitterUnity.Instance);
		twitter.Login();
		Assert.True(AVTwitterUnity.Instance.IsLoggedIn());
		twitter.PostMessage("Beaten");
		// Login sets the logged-in state, and a post is recorded in the subclass's static list.
		Assert.Equal("Beaten", AVTwitterUnityAndroid.PostedMessages.Last());

		Assert.Same(GoogleAnalytics.Instance, GoogleAnalytics.Instance);
		GoogleAnalytics.Instance.LogEvent("Shop", "Opened");
		Assert.Contains(GoogleAnalyticsAndroid.Events, e => e.category == "Shop" && e.action == "Opened");

		new GameObject("GetJar").AddComponent<AVGetJarManagerAmazon>().MakePurchase(0);
		AVInAppUnity store = AVInAppUnity.Instance;
		Assert.IsType<AVInAppUnityAmazon>(store);
		// The store singleton is a platform subclass living on an object named "AVInAppUnity".
		Assert.Equal("AVInAppUnity", store.name);
		store.RestorePurchases();
		EngineHost.RunFrame();
		Assert.Equal(coins, scene.currency.coins);
		// Neither the purchase call nor restoring purchases changes the coin count or opens a
		// dialog.
		Assert.False(AVMsgBox.IsShowingDialog());
	}
}
