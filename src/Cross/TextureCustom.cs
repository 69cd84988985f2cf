// Own code of the in-house framework (Cross.TextureCustom): turns image bytes kept as a TextAsset into a texture.
using UnityEngine;

namespace Cross {
	public static class TextureCustom {
		/// <summary>
		/// Decodes the TextAsset's bytes (a PNG or JPEG image) into a new Texture2D with the given
		/// filter mode.
		/// </summary>
		public static Texture2D ToTexture2D(TextAsset textAsset, FilterMode filterMode) {
			Texture2D texture = new Texture2D(2, 2);
			texture.LoadImage(textAsset.bytes);
			texture.filterMode = filterMode;
			return texture;
		}
	}
}
