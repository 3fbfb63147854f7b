using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Caches the textures of a Resources folder by name.
/// </summary>
public static class RSC {

	static Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

	public static void Load(string folder)
	{
		foreach (Texture texture in Resources.LoadAll<Texture>(folder)) {
			textures[texture.name] = texture;
		}
	}

	// null when no texture has the name.
	public static Texture Get(string name)
	{
		Texture texture;
		textures.TryGetValue(name, out texture);
		return texture;
	}
}
