// Stand-in for the Quasar engine (not the engine itself): art and sound as named blank
// placeholders, and the strings read from Content/Strings.txt.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Quasar
{
    /// <summary>
    /// Named assets, made on first request and shared after.
    /// </summary>
    public class Library<T>
    {
        private readonly Dictionary<string, T> loaded = new Dictionary<string, T>();
        private readonly Func<string, T> load;

        public Library(Func<string, T> load)
        {
            this.load = load;
        }

        public T this[string name]
        {
            get
            {
                if (!loaded.TryGetValue(name, out T asset))
                    loaded[name] = asset = load(name);
                return asset;
            }
        }
    }
}

namespace Quasar.Textures
{
    /// <summary>
    /// There is no graphics device, so every texture is null.
    /// </summary>
    public static class TextureManager
    {
        public static Library<Texture2D> Textures { get; } = new Library<Texture2D>(name => null);

        public static Texture2D LoadTexture(string name, bool mipmaps = false)
        {
            return Textures[name];
        }
    }
}

namespace Quasar.Shaders
{
    public class Shader
    {
    }

    public static class ShaderManager
    {
        public static Library<Shader> Shaders { get; } = new Library<Shader>(name => new Shader());
    }
}

namespace Quasar.Particles
{
    public class ParticleEmitter
    {
        public bool Enabled { get; set; } = true;

        public ParticleEmitter Clone()
        {
            return (ParticleEmitter)MemberwiseClone();
        }
    }

    /// <summary>
    /// A particle system that shows nothing.
    /// </summary>
    public class ParticleSystem : Global.RenderItem
    {
        public Timer Timer { get; set; } = Timer.DefaultTimer;
        public Library<ParticleEmitter> Emitters { get; }

        private ParticleSystem()
        {
            Emitters = new Library<ParticleEmitter>(emitterName => new ParticleEmitter());
        }

        public static ParticleSystem Load(string name)
        {
            return new ParticleSystem();
        }

        public void AddParticleEmitter(ParticleEmitter emitter)
        {
        }

        public void Burst(Vector3 position)
        {
        }
    }
}

namespace Quasar.Audios
{
    public class Sound
    {
    }

    public static class SoundEffectManager
    {
        public static Library<Sound> SoundEffects { get; } = new Library<Sound>(name => new Sound());
    }

    /// <summary>
    /// Plays nothing: there is no sound device.
    /// </summary>
    public class SimpleAudio
    {
        public SimpleAudio(Sound sound)
        {
        }

        public void Start()
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace Quasar.GameUtils.Audio
{
    public class XACTJukebox
    {
        public static XACTJukebox Instance { get; } = new XACTJukebox();

        public float Volume { get; set; } = 1f;

        public void Stop()
        {
        }
    }
}

namespace Quasar.Language
{
    /// <summary>
    /// Texts by key from the game's Content/Strings.txt, one KEY=text a line; a key with no line
    /// stands for itself.
    /// </summary>
    public static class LanguageExtender
    {
        private static Dictionary<string, string> strings;

        public static string Translate(this string key)
        {
            if (strings == null)
            {
                strings = new Dictionary<string, string>();
                string path = Path.Combine(AppContext.BaseDirectory, "Content", "Strings.txt");
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int split = line.IndexOf('=');
                        if (split > 0)
                            strings[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                    }
                }
            }
            return strings.TryGetValue(key, out string text) ? text : key;
        }
    }
}
