using UnityEngine;
using System.Collections;

/// <summary>
/// One leaderboard row (objects Entry1 ... Entry10): name, score and picture.
/// </summary>
public class HighscoreEntry : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel scoreLabel;
	public UITexture picture;

	public void Deactivate(string pMessage)
	{
		// Stops a picture still loading so it cannot refill the cleared row.
		StopAllCoroutines();
		nameLabel.text = pMessage ?? string.Empty;
		scoreLabel.text = string.Empty;
		picture.mainTexture = null;
	}

	public void UpdateEntry(string pName, string pScore, string pPictureUrl)
	{
		StopAllCoroutines();
		nameLabel.text = pName;
		scoreLabel.text = pScore;
		StartCoroutine(LoadPicture(pPictureUrl));
	}

	IEnumerator LoadPicture(string pUrl)
	{
		WWW www = new WWW(pUrl);
		yield return www;

		if (www.error == null && www.texture != null)
		{
			picture.mainTexture = www.texture;
		}
		www.Dispose();
	}
}
