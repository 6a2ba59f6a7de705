using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>Textures read from files (a path or a file:// URL), kept until released.</summary>
    public class TextureManager : Singleton<TextureManager>
    {
        private readonly Dictionary<string, Texture2D> m_textures = new Dictionary<string, Texture2D>();

        /// <summary>Reads the texture at once and returns it (null when the file cannot be read); onLoaded is for a load that ends later, which never happens here.</summary>
        public Texture2D LoadTexSync(string path, Action<Texture2D> onLoaded)
        {
            Texture2D texture;
            if (!m_textures.TryGetValue(path, out texture))
            {
                texture = new WWW(path).texture;
                if (texture != null)
                {
                    m_textures[path] = texture;
                }
            }
            return texture;
        }

        public void ReleaseTexture(string path)
        {
            m_textures.Remove(path);
        }
    }
}
