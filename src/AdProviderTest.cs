/*
 * Draws a debug panel of buttons that call AdProvider directly. It shows a "More Games" button,
 * then one column of fullscreen-ad buttons and one column of promotion buttons, with one button
 * per AdLocation value. Everything is drawn at double size by swapping GUI.matrix and putting the
 * saved matrix back at the end.
 */
using UnityEngine;

using TordeRel.AdProvider;

public class AdProviderTest : MonoBehaviour
{
	void OnGUI()
	{
		Matrix4x4 originalMatrix = GUI.matrix;
		Vector3 scaleXY = new Vector3(2.0f, 2.0f, 2.0f);

		// A uniform scale of 2 doubles every button on screen, while GUILayout still measures in
		// unscaled units.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scaleXY);
		
		float spaceHeight = 10.0f;
		GUILayout.Space(spaceHeight);

		GUILayout.BeginHorizontal();
		   if (GUILayout.Button("More Games"))
		   {
              AdProvider.ShowMoreApps();
		   }


		GUILayout.BeginVertical();
			GUILayout.Space(spaceHeight);
			
			if (GUILayout.Button("Ad: Default"))
			{
				AdProvider.ShowFullscreenAd(AdLocation.LocationDefault);
			}

			if (GUILayout.Button("Ad: GameStart"))
			{
			   AdProvider.ShowFullscreenAd(AdLocation.GameStart);
			}

			if (GUILayout.Button("Ad: LevelStart"))
			{
			   AdProvider.ShowFullscreenAd(AdLocation.LevelStart);
			}

			if (GUILayout.Button("Ad: LevelFinished"))
			{
			   AdProvider.ShowFullscreenAd(AdLocation.LevelFinished);
			}
		GUILayout.EndVertical();

		GUILayout.BeginVertical();
			GUILayout.Space(spaceHeight);
			
		    if (GUILayout.Button("Promo: Default"))
			{
				AdProvider.ShowPromotion(AdLocation.LocationDefault);
			}

			if (GUILayout.Button("Promo: GameStart"))
			{
				AdProvider.ShowPromotion(AdLocation.GameStart);
			}

			if (GUILayout.Button("Promo: LevelStart"))
			{
				AdProvider.ShowPromotion(AdLocation.LevelStart);
			}

			if (GUILayout.Button("Promo: LevelFinished"))
			{
				AdProvider.ShowPromotion(AdLocation.LevelFinished);
			}
		GUILayout.EndVertical();
			
		GUILayout.EndHorizontal();

		// Restoring the saved matrix keeps the doubling from leaking into any GUI drawn later in
		// the frame.
		GUI.matrix = originalMatrix;
	}
}
