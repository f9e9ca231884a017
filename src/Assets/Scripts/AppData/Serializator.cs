/*
 * Writes an instance of T as UTF-8 XML to the path given at construction and reads it back, either
 * from that file or from a Unity TextAsset. Each call builds a new XmlSerializer with the current
 * extra types. If T contains derived types, SetExtraTypes must be called before Save or any load.
 * Missing input gives default(T) instead of an exception. Only SerializationException is logged
 * before it is rethrown; other exceptions propagate unlogged.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.AppData
{
	public class Serializator<T>
	{
		private readonly string _path = string.Empty;
		private Type[] _extraTypes = new Type[0];

		public Serializator(string path)
		{
			_path = path;
		}

		public void SetExtraTypes(Type[] extraTypes)
		{
			_extraTypes = extraTypes;
		}

		public void Save(T obj)
		{
			// FileMode.Create truncates an existing file. The stream opens before the try block,
			// so a failure to open propagates with nothing left to close.
			var streamWriter = new StreamWriter(new FileStream(_path, FileMode.Create, FileAccess.ReadWrite), Encoding.UTF8);
			try
			{
				var serializer = new XmlSerializer(typeof(T), _extraTypes);
				serializer.Serialize(streamWriter, obj);
			}
			catch (System.Runtime.Serialization.SerializationException e)
			{
				Debug.Log("Failed to serialize. Reason: " + e.Message);
				throw;
			}
			finally
			{
				// Closing the writer also closes the FileStream it wraps and flushes the buffered
				// output.
				streamWriter.Close();
			}
		}

		/// <summary>
		/// The data comes from the TextAsset; the file at _path, if there is one, is opened and
		/// closed unused.
		/// </summary>
		public T LoadFromFile(TextAsset textFile)
		{
			if (textFile == null) return default(T);
			var fs = File.Exists(_path) ? new FileStream(_path, FileMode.Open) : null;
			var returnValue = default(T);

			try
			{
				var serializer = new XmlSerializer(typeof(T), _extraTypes);
					
				using(var reader =  new StringReader(textFile.text)){
						returnValue = (T)serializer.Deserialize(reader);
				}
			}
			catch (System.Runtime.Serialization.SerializationException e)
			{
				Debug.Log("Failed to deserialize. Reason: " + e.Message);
				throw;
			}
			finally
			{
				if (fs != null) fs.Close();
			}

			return returnValue;
		}

		public T Load()
		{
			// A missing file returns default(T), which is null for reference types.
			if (!File.Exists(_path)) return default(T);
			var fs = new FileStream(_path, FileMode.Open);
			var returnValue = default(T);

			try
			{
				var serializer = new XmlSerializer(typeof(T), _extraTypes);
				returnValue = (T)serializer.Deserialize(fs);
			}
			catch (System.Runtime.Serialization.SerializationException e)
			{
				Debug.Log("Failed to deserialize. Reason: " + e.Message);
				throw;
			}
			finally
			{
				fs.Close();
			}

			return returnValue;
		}

		/// <summary>
		/// This performs the same parsing as LoadFromFile but never touches the file system.
		/// </summary>
		public T LoadFromTextAsset(TextAsset textFile)
		{
			if (textFile == null) return default(T);
			var returnValue = default(T);

			try
			{
				var serializer = new XmlSerializer(typeof(T), _extraTypes);
					using(var reader =  new StringReader(textFile.text)){
						returnValue = (T)serializer.Deserialize(reader);
				}
			}
			catch (System.Runtime.Serialization.SerializationException e)
			{
				Debug.Log("Failed to deserialize. Reason: " + e.Message);
				throw;
			}
			finally
			{
				}

			return returnValue;
		}
	}
}
