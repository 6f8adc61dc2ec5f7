// A small replacement of the Moments GIF recorder (outside code), written for this project. The frames
// are blank because the renderer is a stand-in; the GIF encoding is handed to ImageSharp.
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.PixelFormats;
using UnityEngine;

namespace Moments {
	public class Recorder : MonoBehaviour {
		public int width = 160;
		public int height = 90;
		public int framesPerSecond = 10;
		public int bufferSize = 3;

		public Action OnPreProcessingDone;
		public Action<int, float> OnFileSaveProgress;
		public Action<int, string> OnFileSaved;
		public RecorderState State;

		private Rgba32[][] frames;
		private int next, count, workerId;
		private float elapsed;
		private Task worker;
		// Filled by the workers, raised on the main thread in Update.
		private readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();

		void Update() {
			// The host may run frames faster than real time; while a save runs, a frame lasts at most
			// about 1/30 s of real time, as on a device, so the worker's events come in over frames.
			if (worker != null && !worker.IsCompleted) {
				worker.Wait(33);
			}
			// One event a frame, so the last progress is seen before the file is reported saved.
			if (events.TryDequeue(out Action raise)) {
				raise();
			}
			if (State != RecorderState.Recording) {
				return;
			}
			int capacity = bufferSize * framesPerSecond;
			if (frames == null || frames.Length != capacity) {
				frames = new Rgba32[capacity][];
				next = count = 0;
			}
			elapsed += Time.deltaTime;
			for (float interval = 1f / framesPerSecond; elapsed >= interval; elapsed -= interval) {
				frames[next] = new Rgba32[width * height];
				next = (next + 1) % capacity;
				count = Math.Min(count + 1, capacity);
			}
		}

		public void Save(string filename) {
			State = RecorderState.PreProcessing;
			Rgba32[][] copy = new Rgba32[count][];
			for (int i = 0; i < count; i++) {
				copy[i] = frames[(next - count + i + frames.Length) % frames.Length];
			}
			OnPreProcessingDone?.Invoke();
			int id = ++workerId, w = width, h = height, delay = 100 / framesPerSecond;
			string path = Application.persistentDataPath + "/" + filename + ".gif";
			worker = Task.Run(() => encode(id, copy, w, h, delay, path));
		}

		private void encode(int id, Rgba32[][] copy, int w, int h, int delay, string path) {
			try {
				using (Image<Rgba32> gif = new Image<Rgba32>(w, h)) {
					gif.Metadata.GetGifMetadata().RepeatCount = 0;
					for (int i = 0; i < copy.Length; i++) {
						gif.Frames.AddFrame(copy[i]);
						float progress = (i + 1f) / copy.Length;
						events.Enqueue(() => OnFileSaveProgress?.Invoke(id, progress));
					}
					// The blank root frame only stays when there were no frames.
					if (copy.Length > 0) {
						gif.Frames.RemoveFrame(0);
					}
					foreach (ImageFrame<Rgba32> frame in gif.Frames) {
						frame.Metadata.GetGifMetadata().FrameDelay = delay;
					}
					gif.Save(path, new GifEncoder());
				}
				events.Enqueue(() => OnFileSaved?.Invoke(id, path));
			} finally {
				events.Enqueue(() => State = RecorderState.Recording);
			}
		}
	}
}
