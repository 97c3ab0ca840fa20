using System.Collections.Generic;
using UnityEngine;

//Builds the battle screen's atlas at run time: one sprite a texture, named as the texture
public class WGAtlasCreator : MonoBehaviour
{
	public UIAtlas atlas;
	
	public void CreateAtlas(List<Texture2D> textures)
	{
		List<UISpriteData> sprites = new List<UISpriteData>();
		for(int i = 0; i < textures.Count; i++)
		{
			if(textures[i] == null)
				continue;
			UISpriteData sprite = new UISpriteData();
			sprite.name = textures[i].name;
			sprites.Add(sprite);
		}
		atlas.spriteList = sprites;
	}
	
	//The texture at path in Resources, named by its path as the sprites that show it are
	public static Texture2D LoadTextureFromResource(string path)
	{
		Texture2D tex = Resources.Load(path) as Texture2D;
		if(tex != null)
			tex.name = path;
		return tex;
	}
}
