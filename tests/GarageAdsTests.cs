/*
 * Exercises the garage screen, the ads manager, and the capture and movement scripts through their
 * public handlers. Results are checked through player prefs, UI object state and lines in
 * Host.Log. Garage builds a two-car garage on top of an AdsManager loaded from its prefab, and
 * Snapshot builds the screenshot screen around a bus tagged "Car"; both step once so startup runs
 * before the test acts. Host.NoFill and Host.NoAds change ad availability between calls, so the
 * order of requests and shows in each test decides which outcome is checked. Reflection reads the
 * banner flags that AdsManager keeps private.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageAdsTests : GameTest
{
	/// <summary>
	/// Toast text made by Snapshot, read by the snapshot tests after the screen is built.
	/// </summary>
	Text toast;

	/// <summary>
	/// Renames the prefab clone so lookups by "AdsManager" find it, and steps once so its startup
	/// runs before the caller uses it.
	/// </summary>
	static AdsManager Ads()
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("Prefabs/AdsManager"));
		go.name = "AdsManager";
		Host.Step();
		return go.GetComponent<AdsManager>();
	}

	/// <summary>
	/// The text sits under a ShowToast object and starts inactive; tests read it becoming active as
	/// the toast being shown.
	/// </summary>
	static Text Toast()
	{
		Text text = Add<Text>("Text", Add<ShowToast>("Toast").transform);
		text.gameObject.SetActive(false);
		return text;
	}

	/// <summary>
	/// Reads the private bool named "isBanner" plus state, so "Loaded" reads isBannerLoaded and
	/// "Failed" reads isBannerFailed.
	/// </summary>
	static bool Banner(AdsManager ads, string state) => (bool)typeof(AdsManager).GetField("isBanner" + state, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ads);

	/// <summary>
	/// Counts log lines that contain the fragment, not occurrences, so a line holding it twice
	/// counts once.
	/// </summary>
	static int Logged(string part) => Host.Log.Count(l => l.Contains(part));

	/// <summary>
	/// Each fragment must be in exactly one log line; zero lines or two lines both fail.
	/// </summary>
	static void Once(params string[] parts) => Assert.All(parts, p => Assert.Equal(1, Logged(p)));

	/// <summary>
	/// Local y rotation of one car, used to see that only the shown car turns.
	/// </summary>
	static float Y(GarageScript g, int car) => g.cars.transform.GetChild(car).localEulerAngles.y;

	static bool On(Component c) => c.gameObject.activeSelf;

	static float A(GameObject button) => button.GetComponent<Image>().color.a;

	static float X(GarageScript g) => g.cars.transform.localPosition.x;

	/// <summary>
	/// Coins are saved before the garage starts so its startup reads them. Car1 is child index 1
	/// under cars, the dialog starts inactive, and 0.5 is the alpha the tests expect on an arrow
	/// that can go no further.
	/// </summary>
	static GarageScript Garage(int coins)
	{
		PlayerPrefs.SetInt("Coins", coins);
		Ads();
		GarageScript g = Add<GarageScript>("Garage");
		g.cars = Obj("Cars");
		Add<RotateCarScript>("Car0", g.cars.transform);
		Add<RotateCarScript>("Car1", g.cars.transform);
		g.coinsText = Add<Text>("T");
		g.priceText = Add<Text>("T");
		g.equipText = Add<Text>("T");
		g.priceTag = Obj("P");
		g.unlockButton = Obj("U");
		g.sheet = Obj("S");
		g.leftButton = Add<Image>("L").gameObject;
		g.rightButton = Add<Image>("R").gameObject;
		g.dialog = Obj("D", null, false);
		g.equipButton = Add<Image>("E");
		g.buttonSound = Add<AudioSource>("A");
		g.buttonOpacity = 0.5f;
		// One step runs the garage's startup with every field already wired.
		Host.Step();
		return g;
	}

	[Fact]
	public void GarageBrowsesTurnsShownCarAndGoesBack()
	{
		GarageScript g = Garage(0);
		// Left goes from car 0 to car 1. At 0.5 s the sheet still covers the move and car 1 has
		// not turned; at 1.5 s the row sits at x -9.44, car 1 has rotated and car 0 kept its
		// angle.
		g.LeftClicked();
		float y0 = Y(g, 0);
		Host.Run(0.5f);
		Assert.True(g.sheet.activeSelf);
		Assert.Equal(0, Y(g, 1));
		Host.Run(1);
		Assert.False(g.sheet.activeSelf);
		Assert.Equal(-9.44f, X(g), 2);
		Assert.True(Y(g, 1) > 5);
		Assert.Equal(y0, Y(g, 0));
		Assert.Equal(0.5f, A(g.leftButton));
		// No coins are saved and car 1 costs 30,000, so the unlock button shows and the equip text
		// stays hidden.
		Assert.Equal("30,000", g.priceText.text);
		Assert.True(g.unlockButton.activeSelf && !On(g.equipText));
		g.RightClicked();
		Host.Run(1);
		Assert.Equal(0, X(g), 2);
		Assert.Equal(1, A(g.leftButton));
		Assert.Equal(0.5f, A(g.rightButton));
		Assert.True(!g.unlockButton.activeSelf && On(g.equipText));
		Assert.Equal(3, g.buttonSound.PlayCount);
		g.BackClicked();
		Host.Step();
		Assert.Equal("MainMenu", Host.SceneLog.Last());
		NoErrors();
	}

	[Fact]
	public void GarageUnlocksWithCoinsAndEquips()
	{
		// 30,500 coins minus the 30,000 price leaves 500, saved to Coins and shown in coinsText;
		// Car1 is set to 1 to mark it owned.
		GarageScript g = Garage(30500);
		g.LeftClicked();
		g.UnlockClicked();
		Assert.Equal(500, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("Car1"));
		Assert.Equal("500", g.coinsText.text);
		Assert.False(g.unlockButton.activeSelf || g.priceTag.activeSelf);
		g.SelectClicked();
		Assert.Equal(1, PlayerPrefs.GetInt("SelectedCar"));
		Assert.True(On(g.equipText));
		NoErrors();
	}

	[Fact]
	public void GarageShortOfCoinsOpensDialogAndWatchAdPays500()
	{
		// 100 coins is short of 30,000, so unlock opens the dialog and changes no prefs. After
		// Cancel, a second unlock reopens it, and watching an ad closes it and adds 500, giving
		// 600.
		GarageScript g = Garage(100);
		g.LeftClicked();
		g.UnlockClicked();
		Assert.True(g.dialog.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("Car1"));
		Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
		g.CancelClicked();
		Assert.False(g.dialog.activeSelf);
		g.UnlockClicked();
		g.WatchAdClicked();
		Assert.False(g.dialog.activeSelf);
		Assert.Equal(600, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("600", g.coinsText.text);
		NoErrors();
	}

	[Fact]
	public void GarageRulesSavedCarEndsAndSfxOff()
	{
		// Sfx 1 is the muted setting, so no button sound plays. SelectedCar 1 makes the garage
		// open on car 1 at x -9.44 with the equip text shown.
		PlayerPrefs.SetInt("SelectedCar", 1);
		PlayerPrefs.SetInt("Car1", 1);
		PlayerPrefs.SetInt("Sfx", 1);
		GarageScript g = Garage(0);
		Host.Run(1);
		Assert.Equal(-9.44f, X(g), 2);
		Assert.True(On(g.equipText));
		// Left at the last car and two rights from there leave the row at the end it reached:
		// -9.44, then 0.
		g.LeftClicked();
		Host.Run(1);
		Assert.Equal(-9.44f, X(g), 2);
		g.RightClicked();
		g.RightClicked();
		Host.Run(1);
		Assert.Equal(0, X(g), 2);
		Assert.Equal(0, g.buttonSound.PlayCount);
		NoErrors();
	}

	[Fact]
	public void AdsBannerLifecycleAndLoadedFailedState()
	{
		AdsManager ads = Ads();
		// With NoFill the request fails, and a later filled request flips both flags. After
		// DestroyBanner the loaded flag is clear, so the second ShowBanner shows nothing; "banner
		// destroyed" is expected twice over the sequence.
		Host.NoFill = true;
		ads.RequestBanner();
		Assert.True(Banner(ads, "Failed") && !Banner(ads, "Loaded"));
		Host.NoFill = false;
		ads.RequestBanner();
		Assert.True(Banner(ads, "Loaded") && !Banner(ads, "Failed"));
		ads.ShowBanner();
		ads.HideBanner();
		ads.DestroyBanner();
		ads.ShowBanner();
		Assert.False(Banner(ads, "Loaded"));
		Once("banner shown at Bottom", "banner hidden");
		Assert.Equal(2, Logged("banner destroyed"));
		NoErrors();
	}

	[Fact]
	public void AdsInterstitialShownOnlyWhenLoaded()
	{
		// A show before any fill logs nothing. After one filled request, two shows in a row both
		// log, so here a show does not need a new request.
		Host.NoFill = true;
		AdsManager ads = Ads();
		ads.ShowAdmobInterstitial();
		Assert.Equal(0, Logged("interstitial shown"));
		Host.NoFill = false;
		ads.RequestAdmobInterstitial();
		ads.ShowAdmobInterstitial();
		ads.ShowAdmobInterstitial();
		Assert.Equal(2, Logged("interstitial shown"));
		NoErrors();
	}

	[Fact]
	public void AdsRewardedVideoPrefersAdMobAndFallsBackToUnityAds()
	{
		// With NoFill AdMob has no video, so the Unity Ads path runs and the callback pays 1.
		// After a filled AdMob request the second call pays 10 more, 11 in total, while "Unity Ads
		// show" stays at one line.
		Host.NoFill = true;
		AdsManager ads = Ads();
		int paid = 0;
		ads.ShowRewardedVideoAd(() => paid++);
		Assert.Equal(1, paid);
		Once("rewardedVideo: Finished");
		Host.NoFill = false;
		AdMobScript admob = ads.GetComponent<AdMobScript>();
		admob.RequestRewardBasedVideo();
		ads.ShowRewardedVideoAd(() => paid += 10);
		Assert.Equal(11, paid);
		Once("rewarded video shown", "Unity Ads show");
		// AdMob is expected to still report a loaded video after showing, and ShowVideoAd pays
		// nothing because it takes no callback.
		Assert.True(admob.IsVideoAdLoaded());
		ads.ShowVideoAd();
		Assert.Equal(11, paid);
		NoErrors();
	}

	[Fact]
	public void AdsWithNoVideoShowToastForTwoSeconds()
	{
		// With both sources empty nothing is paid and the toast shows; it is still active at 1.9 s
		// and gone by 2.1 s.
		Host.NoFill = true;
		Host.NoAds = true;
		Text toast = Toast();
		int paid = 0;
		Ads().ShowRewardedVideoAd(() => paid++);
		Assert.Equal(0, paid);
		Assert.StartsWith("Currently no videos", toast.text);
		Host.Run(1.9f);
		Assert.True(On(toast));
		Host.Run(0.2f);
		Assert.False(On(toast));
		NoErrors();
	}

	[Fact]
	public void UnityAdsRewardedButtonShowsOnlyWhenReady()
	{
		Ads();
		UnityAdsRewardedButton button = Add<UnityAdsRewardedButton>("Button");
		// With an empty zoneId, the first show logs the default zone with result Finished.
		button.zoneId = "";
		Host.Step();
		button.ShowAd();
		Assert.Equal(1, Logged("Unity Ads show default: Finished"));
		// Sets the result to the first two ShowResult values in turn. Coins ends at 250, so only
		// the one Finished show paid.
		for (int r = 0; r < 2; r++)
		{
			Host.AdResult = (UnityEngine.Advertisements.ShowResult)r;
			button.ShowAd();
		}
		Assert.Equal(250, PlayerPrefs.GetInt("Coins"));
		// With NoAds the button does not show, so "Unity Ads show" lines stay at three.
		Host.NoAds = true;
		button.ShowAd();
		Assert.Equal(3, Logged("Unity Ads show"));
		NoErrors();
	}

	[Fact]
	public void TestPanelDrivesEachAdCall()
	{
		AdsManager ads = Ads();
		TestScript panel = Add<TestScript>("TestPanel");
		panel.adsManager = ads;
		Host.Step();
		panel.LoadBanner();
		panel.ShowBanner();
		panel.HideBanner();
		panel.LoadInterstitial();
		panel.ShowInterstitial();
		panel.ShowVideAd();
		// The banner id fragment is expected in two load lines over the whole panel sequence.
		Assert.Equal(2, Logged("6300978111 loaded"));
		Once("banner shown", "banner hidden", "interstitial shown", "rewardedVideo: Finished", "Test panel video result: True");
		NoErrors();
	}

	/// <summary>
	/// When ads is false, no AdsManager is made and no banner is requested. The bus carries a
	/// Sounds child, and snapshotStuff and its Menu child start inactive.
	/// </summary>
	ScreenShotScript Snapshot(bool ads = true)
	{
		if (ads)
			Ads().RequestBanner();
		GameObject bus = Add<Rigidbody>("Bus").gameObject;
		bus.tag = "Car";
		Obj("Sounds", bus.transform);
		ScreenShotScript s = Add<ScreenShotScript>("Snapshot");
		s.snapShot = Add<Image>("I");
		s.gamePlay = Obj("G");
		s.snapshotStuff = Obj("S", null, false);
		Obj("Menu", s.snapshotStuff.transform, false);
		s.buttonSound = Add<AudioSource>("A");
		s.cameraSound = Add<AudioSource>("A");
		toast = Toast();
		Host.Step();
		return s;
	}

	[Fact]
	public void SnapshotTakesShowsAndCloses()
	{
		ScreenShotScript s = Snapshot();
		Rigidbody bus = GameObject.Find("Bus").GetComponent<Rigidbody>();
		GameObject sounds = bus.transform.Find("Sounds").gameObject;
		// The click hides gameplay and the bus sounds and makes the bus kinematic at once. The
		// capture finishes after the next step, giving a 1280-wide sprite and showing the snapshot
		// menu.
		s.SnapshotButtonClicked();
		Assert.False(s.gamePlay.activeSelf || sounds.activeSelf);
		Assert.True(bus.isKinematic);
		Host.Step();
		Assert.Equal(1280, s.snapShot.sprite.rect.width);
		Assert.True(s.gamePlay.activeSelf && s.snapshotStuff.transform.Find("Menu").gameObject.activeSelf);
		Once("banner shown", "banner hidden");
		Assert.Equal(1, s.cameraSound.PlayCount);
		// Cross undoes the click: bus physics and sounds come back, and the snapshot objects are
		// hidden.
		s.CrossClicked();
		Assert.False(s.gameObject.activeSelf || s.snapshotStuff.activeSelf);
		Assert.True(!bus.isKinematic && sounds.activeSelf);
		NoErrors();
	}

	// Writes to the hard-coded /mnt/sdcard/CarParking/; removed after.
	[Fact]
	public void SnapshotSavesToGallery()
	{
		// Remembers whether /mnt/sdcard existed so cleanup removes the tree only when the save
		// created it.
		bool existed = Directory.Exists("/mnt/sdcard");
		ScreenShotScript s = Snapshot(false);
		s.SnapshotButtonClicked();
		Host.Step();
		s.SaveToGalleryClicked();
		Host.Step();
		// Host.LastUrl holds the path the save wrote. The file is read and deleted before the
		// asserts, so a failing assert leaves no file behind.
		byte[] jpg = File.ReadAllBytes(Host.LastUrl);
		File.Delete(Host.LastUrl);
		if (!existed)
			Directory.Delete("/mnt/sdcard", true);
		Assert.StartsWith("/mnt/sdcard/CarParking/CarParking", Host.LastUrl);
		// FF D8 is the JPEG start-of-image marker, so the save wrote a JPEG.
		Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpg.Take(2));
		Assert.Equal("Snapshot saved to gallery!", toast.text);
		NoErrors();
	}

	/// <summary>
	/// Binding to port 0 lets the OS pick a free loopback port; the listener is stopped so
	/// HttpListener can take that port.
	/// </summary>
	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// The script asks www.google.com: a 127.0.0.1 proxy answers it.
	[Fact]
	public void SnapshotFBShareOnlineLogsAndOfflineShowsToast()
	{
		ScreenShotScript s = Snapshot();
		// The old default proxy is kept and put back in finally, so later code connects without
		// this proxy.
		IWebProxy old = WebRequest.DefaultWebProxy;
		TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
		proxy.Start();
		string seen = null;
		Task serve = Task.Run(() =>
		{
			using TcpClient c = proxy.AcceptTcpClient();
			byte[] buf = new byte[4096];
			seen = Encoding.ASCII.GetString(buf, 0, c.GetStream().Read(buf, 0, buf.Length));
			c.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
		});
		try
		{
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
			s.FBShareClicked("");
			// Waits up to 5 s; if no request came, seen stays null and the next assert fails.
			serve.Wait(5000);
			Assert.StartsWith("GET http://www.google.com/", seen);
			Assert.False(On(toast));
			// With the listener stopped the next connection fails, so the second click shows the
			// offline toast. Only one "FB Share Clicked" event is expected across both clicks.
			proxy.Stop();
			s.FBShareClicked("");
			Assert.Equal("Error! Internet not Connected", toast.text);
			Assert.True(On(toast));
			Assert.Single(Host.Events, e => e.Key == "FB Share Clicked");
			NoErrors();
		}
		finally
		{
			WebRequest.DefaultWebProxy = old;
			proxy.Stop();
		}
	}

	[Fact]
	public void SnapshotGetHtmlFromUriReadsLocalPageOrEmpty()
	{
		// Any path but /page gets 404, and both answers carry 90 'a' bytes.
		string url = "http://127.0.0.1:" + FreePort() + "/";
		HttpListener web = new HttpListener();
		web.Prefixes.Add(url);
		web.Start();
		Task.Run(() =>
		{
			while (web.IsListening)
			{
				HttpListenerContext c = web.GetContext();
				c.Response.StatusCode = c.Request.Url.AbsolutePath == "/page" ? 200 : 404;
				c.Response.Close(Encoding.ASCII.GetBytes(new string('a', 90)), false);
			}
		});
		try
		{
			ScreenShotScript s = Add<ScreenShotScript>("Snapshot");
			// 90 bytes are served but 80 are expected back; a 404 yields an empty string.
			Assert.Equal(new string('a', 80), s.GetHtmlFromUri(url + "page"));
			Assert.Equal("", s.GetHtmlFromUri(url + "missing"));
		}
		finally
		{
			web.Stop();
		}
	}

	/// <summary>
	/// Shots are looked up by file name in Application.persistentDataPath.
	/// </summary>
	static bool Shot(string name) => File.Exists(Path.Combine(Application.persistentDataPath, name));

	static void PressP()
	{
		Host.PressKey("p");
		Host.Step();
	}

	[Fact]
	public void MovieCaptureShootsFramesAndLevelShotOnP()
	{
		// Deleting the data folder first means each file checked was written by this test.
		Directory.Delete(Application.persistentDataPath, true);
		MovieCaptureScript m = Add<MovieCaptureScript>("Capture");
		m.levelNum = 4;
		// While takeShots is false nothing is written. 0.25 s after it is set, frames 0 to 2
		// exist. Each P press writes the next level shot, numbered from 1 under levelNum 4.
		Host.Run(0.1f);
		Assert.False(Shot("Video0.png"));
		m.takeShots = true;
		Host.Run(0.25f);
		Assert.True(Shot("Video0.png") && Shot("Video2.png"));
		PressP();
		PressP();
		Assert.True(Shot("Level4-1.png") && Shot("Level4-2.png"));
		NoErrors();
	}

	[Fact]
	public void HUDFPSShowsFrameRateEachInterval()
	{
		TextMesh text = Add<TextMesh>("FPS");
		text.gameObject.AddComponent<HUDFPS>();
		// With the default step the text reads 60.00 FPS; 0.55 s at 1/30 s steps reads 30.00.
		Host.Run(0.5f);
		Assert.Equal("60.00 FPS", text.text);
		Host.Run(0.55f, 1f / 30f);
		Assert.Equal("30.00 FPS", text.text);
	}

	[Fact]
	public void MovementMovesAndPSavesNumberedScreenshot()
	{
		Directory.Delete(Application.persistentDataPath, true);
		Movement m = Add<Movement>("Mover");
		// Vertical 1 for 0.5 s gives z 3, so 6 units per second, and Horizontal -0.5 gives x -1.5
		// at the same rate. Two P presses write Screenshot1 and Screenshot2 and leave Img Num at
		// 3, the next number.
		Host.SetAxis("Vertical", 1);
		Host.SetAxis("Horizontal", -0.5f);
		Host.Run(0.5f);
		Assert.Equal(3, m.transform.position.z, 3);
		Assert.Equal(-1.5f, m.transform.position.x, 3);
		PressP();
		PressP();
		Assert.True(Shot("Screenshot1.png") && Shot("Screenshot2.png"));
		Assert.Equal(3, PlayerPrefs.GetInt("Img Num"));
		NoErrors();
	}

	[Fact]
	public void MotoTestDrivesBodyLeft()
	{
		Rigidbody body = Add<Rigidbody>("Moto");
		body.gameObject.AddComponent<MotoTest>();
		// One 0.05 s step leaves the x velocity at -10.
		Host.Step(0.05f);
		Assert.Equal(-10f, body.velocity.x, 4);
	}
}
