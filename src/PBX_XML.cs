/*
 * Reads and writes XML-serialized objects from files, encrypted files, resources or strings. Entry
 * points report failure by returning null or an empty string and leaving a message in the static
 * _deserializeErrorString, which is read through GetDeserializedErrorString. The file and resource
 * loaders return raw text, which the DeserializeObjectFrom... methods pass to
 * DeserializeObjectFromString. That method strips anything before the XML declaration,
 * deserializes with XmlSerializer and treats any unknown node, element or attribute reported by
 * the handlers as failure. The encrypted variants wrap file streams in a CryptoStream built from
 * the given SymmetricAlgorithm. Each call clears the shared error string on entry, so it describes
 * only the most recent call.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Security.Cryptography;

//-----------------------------------------------------
public class PBX_XML
{
    //-------------------------------------------------
    private static string _deserializeErrorString = string.Empty;
    //-------------------------------------------------
    public PBX_XML()
    {

    }
    //-------------------------------------------------
    static public string LoadXmlFromFile(string _filePath)
    {
        // Cleared on entry so an earlier failure does not carry into this call.
        _deserializeErrorString = string.Empty;

        // A missing file returns an empty string, which callers test by length.
        if (File.Exists(_filePath) == false)
        {
            _deserializeErrorString = string.Format("File({0}) does not exists", _filePath);
            return string.Empty;
        }
        using (StreamReader reader = new StreamReader(_filePath, System.Text.Encoding.UTF8))
        {
            try
            {
                // Returns the whole file decoded as UTF-8. On a read exception the message is
                // stored and execution falls through to the empty-string return.
                return reader.ReadToEnd();
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.ToString());
                _deserializeErrorString = e.ToString();
            }
            finally
            {
                reader.Close();
            }
        }
        return string.Empty;
    }
    //-------------------------------------------------
    static public string LoadXmlFromEncryptFile(string _filePath, System.Security.Cryptography.SymmetricAlgorithm key)
    {
        _deserializeErrorString = string.Empty;

        if (File.Exists(_filePath) == false)
        {
            _deserializeErrorString = string.Format("File({0}) does not exists", _filePath);
            return string.Empty;
        }

        // Decryption happens as the reader pulls bytes, so any exception raised while decrypting
        // inside ReadToEnd is caught below and yields an empty string.
        using (FileStream iStream = File.Open(_filePath, FileMode.Open))
        {
            using (CryptoStream cStream = new CryptoStream(iStream, key.CreateDecryptor(), CryptoStreamMode.Read))
            {
                using (StreamReader reader = new StreamReader(cStream, System.Text.Encoding.UTF8))
                {
                    try
                    {
                        return reader.ReadToEnd();
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(e.ToString());
                        _deserializeErrorString = e.ToString();
                    }
                    finally
                    {
                        // Also closes the crypto and file streams here; the enclosing using blocks
                        // dispose them again afterwards.
                        reader.Close();
                        cStream.Close();
                        iStream.Close();
                    }
                }
            }
        }
        return string.Empty;
    }
    //-------------------------------------------------
    static public string LoadXmlFromResource(string resourcePath, string txtName)
    {
        _deserializeErrorString = string.Empty;

        // resourcePath and txtName are joined without a separator, so a folder path must end with
        // one, as in "Data/" + "Songs" giving Data/Songs.
        TextAsset textRes = Resources.Load(resourcePath + txtName, typeof(TextAsset)) as TextAsset;
        if (textRes == null)
        {
            _deserializeErrorString = string.Format("Resource({0}) does not exists", txtName);
            return string.Empty;
        }

        return textRes.text;
    }
    //-------------------------------------------------
    static public object DeserializeObjectFromFile(string _filePath, Type _type)
    {
        _deserializeErrorString = string.Empty;

        string text = LoadXmlFromFile(_filePath);
        // An empty result covers a missing, unreadable or empty file, and returns null while
        // keeping any message the loader recorded.
        if (text.Length <= 0)
            return null;

        // The file path is passed as source so that error messages end with it.
        return DeserializeObjectFromString(_filePath, text, _type);
    }
    //-------------------------------------------------
    static public object DeserializeObjectFromResource(string resourcePath, string txtName, Type _type)
    {
        _deserializeErrorString = string.Empty;

        string text = LoadXmlFromResource(resourcePath, txtName);
        if (text.Length <= 0)
            return null;

        return DeserializeObjectFromString(txtName, text, _type);
    }
    //-------------------------------------------------
    static public object DeserializeObjectFromString(string source, string text, Type _type)
    {
        // Errors collected below come either from an exception or from the unknown-item handlers.
        _deserializeErrorString = string.Empty;

        object o = null;
        StringReader stringReader = null;
        XmlTextReader xmlReader = null;
        try
        {
            //--------------------------------
            //BOM 문자 제거
            int nInitIndex = text.IndexOf("<?xml");
            if (nInitIndex > 0)
            {
                Debug.Log("BOM character find:" + nInitIndex);
                text = text.Substring(nInitIndex, text.Length - nInitIndex);
            }
            //--------------------------------
            stringReader = new StringReader(text);
            xmlReader = new XmlTextReader(stringReader);
            // A null resolver keeps the reader from fetching external DTDs or entities.
            xmlReader.XmlResolver = null;
            XmlSerializer serializer = new XmlSerializer(_type);
            // These handlers set the error string on any unmatched input, which turns an otherwise
            // successful deserialization into a null result below.
            serializer.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
            serializer.UnknownElement += new XmlElementEventHandler(serializer_UnknownElement);
            serializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);

            o = serializer.Deserialize(xmlReader);
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            // Appended to whatever a handler may already have recorded before the exception.
            _deserializeErrorString += e.ToString();
        }
        finally
        {
            if (xmlReader != null)
                xmlReader.Close();
            xmlReader = null;
            if (stringReader != null)
                stringReader.Close();
            stringReader = null;
        }

        // An empty error string means success. Otherwise the message, suffixed with "::" and the
        // source, is logged and kept, and null is returned.
        if (string.IsNullOrEmpty(_deserializeErrorString))
            return o;

        Debug.LogError(_deserializeErrorString + "::" + source);
        _deserializeErrorString = _deserializeErrorString + "::" + source;
        return null;
    }
    //-------------------------------------------------
    static public object DeserializeObjectFromEncryptString(string source, string text, Type _type, System.Security.Cryptography.SymmetricAlgorithm key)
    {
        _deserializeErrorString = string.Empty;

        object o = null;
        StringReader stringReader = null;
        XmlTextReader xmlReader = null;
        CryptoStream cStream = null;
        try
        {
            //--------------------------------
            //BOM 문자 제거
            int nInitIndex = text.IndexOf("<?xml");
            if (nInitIndex > 0)
            {
                Debug.Log("BOM character find:" + nInitIndex);
                text = text.Substring(nInitIndex, text.Length - nInitIndex);
            }
            //--------------------------------
            xmlReader = new XmlTextReader(stringReader);
            xmlReader.XmlResolver = null;
            // Unlike DeserializeObjectFromString, no unknown-item handlers are attached here, so
            // unmatched input does not set the error string.
            XmlSerializer serializer = new XmlSerializer(_type);

            o = serializer.Deserialize(xmlReader);
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            _deserializeErrorString += e.ToString();
        }
        finally
        {
            if (xmlReader != null)
                xmlReader.Close();
            xmlReader = null;
            if (stringReader != null)
                stringReader.Close();
            stringReader = null;
        }

        // Same result rule as DeserializeObjectFromString, except that the failure is not logged.
        if (string.IsNullOrEmpty(_deserializeErrorString))
            return o;

        _deserializeErrorString = _deserializeErrorString + "::" + source;
        return null;
    }
    //-------------------------------------------------
    static public object DeserializeObjectFromEncryptFile(string _filePath, Type _type, System.Security.Cryptography.SymmetricAlgorithm key)
    {
        _deserializeErrorString = string.Empty;

        // Decrypts the whole file to text first, then parses it with DeserializeObjectFromString,
        // so the unknown-item handlers apply.
        string text = LoadXmlFromEncryptFile(_filePath, key);
        if (text.Length <= 0)
            return null;

        return DeserializeObjectFromString(_filePath, text, _type);
    }
    //-------------------------------------------------
    static public string GetDeserializedErrorString()
    {
        // Reflects only the most recent call, since each entry point clears the string first.
        return _deserializeErrorString;
    }
    //-------------------------------------------------
    static public void SerializeObject(string path, object obj, Type type)
    {
        // Passing false for append overwrites an existing file. Serialization exceptions are only
        // logged, so a failure can leave a partial or empty file and the caller gets no signal.
        using (TextWriter writer = new StreamWriter(path, false, System.Text.Encoding.UTF8))
        {
            try
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace keeps XmlSerializer from writing
                // the default xsi and xsd declarations on the root element.
                ns.Add(string.Empty, string.Empty);
                XmlSerializer serializer = new XmlSerializer(type);
                serializer.Serialize(writer, obj, ns);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.ToString());
            }
            finally
            {
                writer.Close();
            }
        }
    }
    //-------------------------------------------------
    static public void SerializeEncryptObject(string path, object obj, Type type, System.Security.Cryptography.SymmetricAlgorithm key)
    {
        // FileMode.Create creates or truncates the file, and FileShare.None blocks other opens
        // while writing. Closing the writer also closes the CryptoStream, which writes the final
        // encrypted block.
        using (FileStream oStream = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            using (CryptoStream cStream = new CryptoStream(oStream, key.CreateEncryptor(), CryptoStreamMode.Write))
            {
                using (StreamWriter writer = new StreamWriter(cStream, System.Text.Encoding.UTF8))
                {
                    try
                    {
                        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                        ns.Add(string.Empty, string.Empty);
                        XmlSerializer serializer = new XmlSerializer(type);
                        serializer.Serialize(writer, obj, ns);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(e.ToString());
                    }
                    finally
                    {
                        writer.Close();
                        cStream.Close();
                        oStream.Close();
                    }
                }
            }
        }
    }
    //-------------------------------------------------
    static private void serializer_UnknownNode(object sender, XmlNodeEventArgs e)
    {
        // Each handler replaces the whole string rather than appending, so with several unknown
        // items only the last is reported, in the form "Unknown Node : (line) name / text".
        _deserializeErrorString = string.Format("Unknown Node : ({0}) {1} / {2}", e.LineNumber, e.Name, e.Text);
    }
    //-------------------------------------------------
    static private void serializer_UnknownElement(object sender, XmlElementEventArgs e)
    {
        _deserializeErrorString = string.Format("Unknown Element : ({0}) {1}", e.LineNumber, e.Element.Name);
    }
    //-------------------------------------------------
    static private void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
    {
        _deserializeErrorString =  string.Format("Unknown Attribute : ({0}) {1} / {2}", e.LineNumber, e.Attr.Name, e.Attr.Value);
    }
    //-------------------------------------------------
}
