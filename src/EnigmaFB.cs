/*
 * Posts a message with a screenshot to the player's Facebook photos. SendPhoto keeps the text, and
 * each callback then starts the next step: it sets up the SDK if needed, signs in with publish
 * permission if needed, and finally posts the form to /me/photos.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook;

//Shares the screen with a message on the player's Facebook wall
public class EnigmaFB : MonoBehaviour
{
	private string message;
	
	public void SendPhoto(string msg)
	{
		// Kept in a field because the post happens later, inside callbacks that carry no message.
		message = msg;
		if(!FB.IsInitialized)
			FB.Init(OnInitComplete);
		else
			OnInitComplete();
	}
	
	void OnInitComplete()
	{
		if(!FB.IsLoggedIn)
			FB.Login("publish_actions", OnLoggedIn);
		else
			PostPhoto();
	}
	
	void OnLoggedIn(FBResult result)
	{
		if(result.Error == null)
			PostPhoto();
		else
			Debug.Log("Facebook sign-in failed: " + result.Error);
	}
	
	void PostPhoto()
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		form.Add("message", message);
		form.Add("image", "Screenshot.png");
		FB.API("/me/photos", HttpMethod.POST, OnPhotoSent, form);
	}
	
	void OnPhotoSent(FBResult result)
	{
		Debug.Log(result.Error ?? "Facebook photo sent: " + result.Text);
	}
}
