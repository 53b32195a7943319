using System;

namespace Spine {
	/// <summary>
	/// MirroredRepeat is 0 and so is the default wrap.
	/// </summary>
	public enum TextureWrap {
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}

	/// <summary>
	/// Interface abstraction on the platform-specific texture loading.
	/// </summary>
	public interface TextureLoader {
		void Load (AtlasPage page, string path);
		void Unload (Object texture);
	}
}
