/*
 * Plays a looping frame animation on this object's RawImage from numbered PNG files in streaming
 * assets. Awake sizes the frame array and starts loading frames, and Start begins playback one
 * second later. StartVideo, PlayVideo and ShowText chain into each other through coroutines, so
 * playback repeats with no Update loop. An object named "FreeMode" also drives a "SceneBg"
 * animator's FadeOut flag around each cycle.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class VIdeoPlayerScript : MonoBehaviour
{
    public int numberOfFrames;
	public float repeatAfterTime;
	public string framePrefix;
	private Texture2D[] frameTextures;
	private int animFrameNum = 0;

	private void Awake()
	{
		frameTextures = new Texture2D[numberOfFrames];
		StartCoroutine(GetAnimationFrames());
	}

    void Start()
    {
        StartCoroutine(StartVideo(1));
    }

	private IEnumerator GetAnimationFrames()
	{
		// i is the 1-based file number and j the 0-based slot, so file 1 fills frameTextures[0].
		int i = 1;
		int j = 0;
		while (i <= numberOfFrames)
		{
			// The prefix is appended directly to the streaming assets path; prefix "/clip_" and i
			// = 3 give ".../clip_3.png".
			string fileName = Application.streamingAssetsPath + framePrefix + i + ".png";
			WWW linkstream = new WWW(fileName);
			// Yields once per frame until the request finishes.
			while (!linkstream.isDone)
			{
				yield return null;
			}
			if (!string.IsNullOrEmpty(linkstream.error))
			{
				Debug.Log(linkstream.error);
				// The first failed file stops all loading, and later slots stay unfilled.
				yield break;
			}
			frameTextures[j] = linkstream.texture;
			j++;
			i++;
		}
	}

	private void SetAnimationFrames()
	{
		int count = 0;
		for (int i = 1; i <= numberOfFrames; i++)
		{
			string fileName = framePrefix + i + ".png";
			byte[] byteArray = File.ReadAllBytes(fileName);
			count++;
		}
	}

	private IEnumerator StartVideo(float delay)
	{
        yield return new WaitForSeconds(delay);
        if (gameObject.name.Equals("FreeMode"))
        {
            GameObject.Find("SceneBg").GetComponent<Animator>().SetBool("FadeOut", true);
        }
		StartCoroutine(PlayVideo(1.4f));
	}

	private IEnumerator PlayVideo(float delay)
	{
        yield return new WaitForSeconds(delay);
		// On the first frame of each cycle the "Bg" cover child is hidden.
		if (animFrameNum == 0)
			transform.Find("Bg").gameObject.SetActive(false);
		transform.GetComponent<RawImage>().texture = frameTextures[animFrameNum];
        // Each call shows one frame and schedules the next after 0.12 s; with 10 frames, indices 0
        // to 9 play, then the text step runs and the index resets to 0.
        if (animFrameNum < numberOfFrames - 1)
        {
            animFrameNum++;
            StartCoroutine(PlayVideo(0.12f));
        }
        else
        {
            StartCoroutine(ShowText(0.5f));
			animFrameNum = 0;
        }
	}

    private IEnumerator ShowText(float delay)
    {
        yield return new WaitForSeconds(delay);
		// Restores the cover and starts the next cycle, which waits repeatAfterTime and then 1.4 s
		// more before frame 0.
		transform.Find("Bg").gameObject.SetActive(true);
		StartCoroutine(StartVideo(repeatAfterTime));
        // FadeOut is cleared 2.8 s later, while the next cycle's wait runs alongside it.
        yield return new WaitForSeconds(2.8f);
		if (gameObject.name.Equals("FreeMode"))
		{
			GameObject.Find("SceneBg").GetComponent<Animator>().SetBool("FadeOut", false);
		}
    }

	private IEnumerator downloadImg(string url)
	{
		var spr = this.gameObject.GetComponent<Image>();
		var texture = new Texture2D((int)spr.sprite.rect.width, (int)spr.sprite.rect.height, TextureFormat.RGB24, false);
		var www = new WWW(url);
		yield return www;

		www.LoadImageIntoTexture(texture);

		// write png file
		string fileName = Application.persistentDataPath + "/DImage.jpg";
		var bytes = texture.EncodeToPNG();
		File.WriteAllBytes(fileName, bytes);

		// Read png file
		bytes = File.ReadAllBytes(fileName);
		texture = new Texture2D((int)spr.sprite.rect.width, (int)spr.sprite.rect.height, TextureFormat.RGB24, false);
		texture.LoadImage(bytes);

		Sprite image = Sprite.Create(texture, spr.sprite.textureRect, new Vector2(0.5f, 0.5f));
	}
}
