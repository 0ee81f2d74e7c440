// Stand-in for the Unity engine's audio and WWW: not Unity. Audio output is not played: a source
// is playing from Play until its clip's length has passed; the listener's volume is stored. WWW
// fetches file:// and http:// URLs for real; a failed fetch is told in its error.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
		internal byte[] bytes;
	}

	public class AudioSource : Behaviour
	{
		float startedAt = float.NegativeInfinity;
		bool playing;
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time - startedAt < clip.length); }
		}
		public void Play() { playing = true; startedAt = Time.time; }
		public void Stop() { playing = false; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<byte[]> download;
		public readonly string url;

		public WWW(string url)
		{
			this.url = url;
			Uri uri = new Uri(url);
			download = uri.IsFile ? Task.Run(() => File.ReadAllBytes(uri.LocalPath)) : client.GetByteArrayAsync(uri);
		}

		public bool isDone { get { return download.IsCompleted; } }
		public byte[] bytes { get { return download.IsCompletedSuccessfully ? download.Result : new byte[0]; } }
		public string error { get { return download.IsFaulted ? download.Exception.GetBaseException().Message : download.IsCanceled ? "Request cancelled" : null; } }
		public AudioClip oggVorbis { get { return new AudioClip { name = Path.GetFileName(url), bytes = bytes, length = OggLength(bytes) }; } }

		// An Ogg Vorbis stream's length: the last page's granule position over the sample rate.
		static float OggLength(byte[] data)
		{
			int rate = 0;
			long granule = 0;
			for (int i = 0; i + 27 <= data.Length; )
			{
				if (data[i] != 'O' || data[i + 1] != 'g' || data[i + 2] != 'g' || data[i + 3] != 'S') return 0;
				long g = BitConverter.ToInt64(data, i + 6);
				int segments = data[i + 26], body = 0;
				if (i + 27 + segments > data.Length) break;
				for (int s = 0; s < segments; s++) body += data[i + 27 + s];
				int start = i + 27 + segments;
				if (rate == 0 && start + 16 <= data.Length && data[start] == 1 && data[start + 1] == 'v') rate = BitConverter.ToInt32(data, start + 12);
				if (g > 0) granule = g;
				i = start + body;
			}
			return rate > 0 ? (float)granule / rate : 0;
		}
	}
}
