using System;
using System.Text;

/// <summary>
/// Reads the bytes of a PCM WAV file (16-bit samples) into what AudioClip.Create and SetData take.
/// </summary>
public class WAV
{
	/// <summary>
	/// Samples per channel; Buffer holds SampleCount * ChannelCount values, channels interleaved.
	/// </summary>
	public int SampleCount { get; private set; }
	public int ChannelCount { get; private set; }
	public int Frequency { get; private set; }
	public float[] Buffer { get; private set; }

	public WAV(byte[] wav)
	{
		// Chunks follow the 12-byte RIFF header: an id of 4 letters, a size, then the body, padded to an
		// even length. "fmt " gives the channels and the rate, "data" the samples.
		int pos = 12;

		while(pos + 8 <= wav.Length)
		{
			string chunkID = Encoding.ASCII.GetString(wav, pos, 4);
			int chunkSize = BitConverter.ToInt32(wav, pos + 4);
			pos += 8;

			if(chunkID == "fmt ")
			{
				ChannelCount = BitConverter.ToInt16(wav, pos + 2);
				Frequency = BitConverter.ToInt32(wav, pos + 4);
			}
			else if(chunkID == "data")
			{
				Buffer = new float[chunkSize / 2];

				for(int i = 0; i < Buffer.Length; i++)
				{
					// -32768..32767 becomes -1..1.
					Buffer[i] = BitConverter.ToInt16(wav, pos + i * 2) / 32768.0f;
				}

				SampleCount = Buffer.Length / ChannelCount;
				break;
			}

			pos += chunkSize + (chunkSize & 1);
		}
	}
}
