using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

using System;
using UnityEngine;

namespace ObroRel
{
	/// <summary>
	/// Pack layout is a BinaryFormatter file count, then the name list, then the size list. After
	/// these come each file's bytes rotated left by one, back to back in list order, and unpacking
	/// finds each body by the sizes alone.
	/// </summary>
	class ObroRelMusicPacking
	{
		private void Sample()
		{
			byte[] packedBytes = null;

			List< string > fileNames;
			List<int> fileSizes;

			List<byte[]> bytes;

			ObroRelMusicPacking packManager = new ObroRelMusicPacking();

			if( packManager.UnpackingFile( packedBytes, out fileNames, out fileSizes, out bytes) == true )
			{
				// 언 팩킹 성공
				
				// 여기서는 2번째 파일이 txt 라고 가정하고 그 파일의 내용을 문자열로 변환한다.
				string txtData2 = System.Text.Encoding.ASCII.GetString(bytes[1]);

				return;
			}
			else
			{
				//압축 풀기 실패
				return;
			}
		}

		/// <summary>
		/// 지정된 파일들을 모두 압축 파일로 빌드 합니다. 
		/// </summary>
		/// <param name="writePath">압축 파일을 저장 해줄 전체 디렉토리 </param>
		/// <param name="fileNames">압축 파일에 삽입될 파일들의 전체 디렉토리들 </param>
		/// <returns>실패 : false, 성공 : true</returns>
		public bool PackingFile( string writePath, string[] fileNames )
		{
			// Returns false on an empty list. Names are stored without directories, so two inputs
			// with the same file name collide on unpack.
			List<string> listFileNames = new List<string>();
			List<int> listFileSizes = new List<int>();

			if (fileNames.Length == 0)
			{
				return false;
			}

			// 처음 바이너리 에 파일의 갯수가 얼마나 있는지 저장 함
			int nFiles = fileNames.Length;

			for (int i = 0; i < fileNames.Length; i++)
			{   
				// 경로를 '\' 나 '/' 로 나눈 조각들
				string[] strFileName = fileNames[i].Split('\\', '/');
				if (strFileName.Length > 0)
				{
					//파일 이름을 가져옴 (경로의 마지막 조각)
					listFileNames.Add( strFileName[strFileName.Length - 1] );

					//파일 사이즈를 리스트 에 추가 해줌. 다음에 언 팩킹 할때 어디 까지 읽어 들여야 하는지 알아야함
					FileInfo info = new FileInfo(fileNames[i]);

					// Sizes are taken before the bodies are read, and the body loop checks each
					// read against the file's length.
					listFileSizes.Add((int)info.Length);
				}
				else
				{
					return false;
				}
			}

			//파일 라이팅
			using Stream streamWriteFile = new FileStream(writePath, FileMode.Create);
			// Once the header is written, any false return leaves a partial pack at writePath.
			BinaryFormatter binaryFormater = new BinaryFormatter();

			//문서 정보가 몇개 인지 쓰기
			binaryFormater.Serialize(streamWriteFile, nFiles);

			//각문서 이름 쓰기
			binaryFormater.Serialize(streamWriteFile, listFileNames);

			//파일 크기가 몇인지 쓰기 - 다음에 문서 읽을때 얼마나 읽어야 하는 지 알아야 하므로 
			binaryFormater.Serialize(streamWriteFile, listFileSizes);


			//문서 쓰기

			for (int i = 0; i < fileNames.Length; i++)
			{
				// The split is on the full path, so a dot anywhere, even in a directory name,
				// counts as an extension. Without one the pack fails.
				string[] strFileName = fileNames[i].Split('.');

				//파일의 경우 확장자가 있는 지 없는지 확인 해 준다
				if (strFileName.Length > 1)
				{
					//파일을 읽기 모드로 열어 줌
					using Stream writeReadFile = new FileStream(fileNames[i], FileMode.Open);

					int fileLength = (int)writeReadFile.Length;

					//파일 길이 만큼 바이트 배열 생성해 준후
					byte[] buffer = new byte[fileLength];

					//파일을 읽어서 배열에 저장해준다
					int nReadedLength = writeReadFile.Read(buffer, 0, fileLength);

					//읽은 길이를 비교 하여 일치 하면 쓰기
					if (fileLength == nReadedLength) //write
					{   //0001 0011 << 1(ShiftBitLeft) = 0010 0110 최상위 비트는 최하위 비트로 돌아간다.
						byte[] packedBytes = ShiftBitLeft(buffer);

						streamWriteFile.Write(packedBytes, 0, nReadedLength);
					}
					else //error
					{
						writeReadFile.Close();
						streamWriteFile.Close();
						return false;
					}

					writeReadFile.Close();
				}
				else
				{
					streamWriteFile.Close();
					return false;
				}
			}

			streamWriteFile.Flush();
			streamWriteFile.Close();
			return true;
		}

		/// <summary>
		/// 지정된 파일을 압축 파일로 부터 읽어들어서 언팩킹 합니다. 언팩킹 된 파일은 압축 파일과 같은 디렉토리에 저장됩니다.
		/// </summary>
		public bool UnpackingFile(string packedFileName)
		{
			using Stream streamReadFile = new FileStream(packedFileName, FileMode.Open);
			// The binder limits deserialization to the header types, and anything else throws
			// SerializationException.
			BinaryFormatter binaryFormater = new BinaryFormatter { Binder = new PackHeaderBinder() };

			//문서 정보가 몇개 인지 읽어서 들이고
			int nFiles = (int)binaryFormater.Deserialize(streamReadFile);

			//각 문서 이름을 읽어들이고 
			List<string> listFileNames = (List<string>)binaryFormater.Deserialize(streamReadFile);

			//파일 크기가 몇인지 읽어들이고 
			List<int> listFileSizes = (List<int>)binaryFormater.Deserialize(streamReadFile);

			// The output directory is the pack's path minus its last segment. A bare file name
			// gives an empty prefix, which is the current directory.
			string[] strFileProperty = packedFileName.Split('\\', '/');

			string rootFileProperty = String.Empty;
			//압축 파일이 있는 디렉토리 경로를 만든다
			for (int i = 0; i < strFileProperty.Length - 1; i++)
			{
				rootFileProperty += strFileProperty[i];
				rootFileProperty += Path.DirectorySeparatorChar;
			}

			// Iterates by the size list, so the name list must have at least as many entries.
			for (int i = 0; i < listFileSizes.Count; i++)
			{
				string[] strFileName = listFileNames[i].Split('.');

				//파일의 경우 확장자가 있는 지 없는지 확인 해 준다
				if (strFileName.Length > 1)
				{
					int fileLength = listFileSizes[i];
					byte[] buffer = new byte[listFileSizes[i]];
					int nReadedLength = streamReadFile.Read(buffer, 0, fileLength);

					if (nReadedLength == fileLength) //unpack
					{
						// An existing file with the same name is overwritten.
						string strWritePath = rootFileProperty + listFileNames[i];

						Stream writeReadFile = new FileStream(strWritePath, FileMode.Create);

						byte[] unpackedBytes = ShiftBitRight(buffer);

						writeReadFile.Write(unpackedBytes, 0, nReadedLength);

						writeReadFile.Flush();
						writeReadFile.Close();
					}
					else
					{
						streamReadFile.Close();
						return false;
					}
				}
				else
				{
					streamReadFile.Close();
					return false;
				}
			}

			streamReadFile.Close();

			Debug.Log("UnpackingFile - " + true);

			return true;
		}


		/// <summary>
		/// Unlike the path overload, names need no extension here. A short read marks failure but
		/// the loop continues, so listOutBytes can hold fewer entries than listFileNames. Any
		/// exception, e.g. from null packedBytes, sets all three lists to null.
		/// </summary>
		public bool UnpackingFile(byte[] packedBytes, out List<string> listFileNames, out List<int> listFileSizes, out List<byte[]> listOutBytes)
		{
			bool isSuccess = true;
			listOutBytes = new List<byte[]>();

			// 파일 로드 부터 시도. 
			try
			{
				MemoryStream memStream = new MemoryStream();

				BinaryFormatter binaryFormater = new BinaryFormatter { Binder = new PackHeaderBinder() };

				//문서 정보가 몇개 인지 읽어서 들이고
				memStream.Write(packedBytes, 0, packedBytes.Length);
				memStream.Seek(0, SeekOrigin.Begin);

				int nFiles = (int)binaryFormater.Deserialize(memStream);

				//각 문서 이름을 읽어들이고 
				listFileNames = (List<string>)binaryFormater.Deserialize(memStream);

				//파일 크기가 몇인지 읽어들이고 
				listFileSizes = (List<int>)binaryFormater.Deserialize(memStream);

				for (int i = 0; i < listFileSizes.Count; i++)
				{
					int fileLength = listFileSizes[i];
					byte[] buffer = new byte[listFileSizes[i]];
					int nReadedLength = memStream.Read(buffer, 0, fileLength);

					if (nReadedLength == fileLength) //unpack
					{
						byte[] unpackedBytes = ShiftBitRight(buffer);

						listOutBytes.Add(unpackedBytes);
					}
					else
						isSuccess = false;
				}
			}
			catch (Exception e)
			{
				listOutBytes = null;
				listFileNames = null;
				listFileSizes = null;
				isSuccess = false;

				Debug.LogError("error - unpacking : " + e.ToString());
			}

			Debug.Log("UnpackingFile - " + isSuccess);

			return isSuccess;
		}

		//비트 연산, 압축시에 파일 그대로의 비트 값에 비트 회전을 취해 정보를 알아볼수 없도록 함.
		private byte[] ShiftBitLeft(byte[] bytes)
		{
			byte[] retBytes = new byte[bytes.Length];

			for(int i=0; i < bytes.Length; i++)
			{
				byte b = bytes[i];
				// This is a rotation, not a shift: the top bit wraps to bit 0, so every byte maps
				// back uniquely.
				retBytes[i] = (byte)((b << 1) | (b >> 7));
			}

			return retBytes;
		}

		//들어온거 다시 복구시킴.
		private byte[] ShiftBitRight(byte[] bytes)
		{
			byte[] retBytes = new byte[bytes.Length];

			for (int i = 0; i < bytes.Length; i++)
			{
				byte b = bytes[i];
				// Rotate right by one, so 0000 0011 becomes 1000 0001. This is the inverse of
				// ShiftBitLeft.
				retBytes[i] = (byte)((b >> 1) | (b << 7));
			}
            
            return retBytes;
		}
	}

	/// <summary>
	/// A pack's header holds only the file count and the name and size lists, so only those types
	/// are read back; any other type named in a pack stops the unpacking.
	/// </summary>
	class PackHeaderBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == "System.Int32")
				return typeof(int);
			// A prefix match is used because the full name carries the element type's assembly and
			// version after the comma.
			if (typeName.StartsWith("System.Collections.Generic.List`1[[System.String,"))
				return typeof(List<string>);
			if (typeName.StartsWith("System.Collections.Generic.List`1[[System.Int32,"))
				return typeof(List<int>);
			throw new SerializationException("unexpected type in a pack: " + typeName);
		}
	}
}
