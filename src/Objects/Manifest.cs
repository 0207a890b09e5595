/*
 * Reads an update manifest from an XML string, file or stream. Every load fills the held XML
 * document, then ParseXml copies the version, URI, file name, feature list and more-info URI into
 * fields that the properties return.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace cysaLin.Objects
{
  public class Manifest
  {
    private string uri;
    private string filename;
    private Version version;
    private List<string> features;
    private string moreInfoUri;
    /// <summary>
    /// With no resolver set, loading does not fetch external DTDs or entities named in the XML.
    /// </summary>
    private XmlDocument document = new XmlDocument { XmlResolver = null };

    public string MoreInfoUri
    {
      get { return moreInfoUri; }
      set { moreInfoUri = value; }
    }


    public List<string> Features
    {
      get { return features; }
      set { features = value; }
    }

    #region constructors
    public Manifest()
    {
      features = new List<string>();
    }

    public Manifest(string xml)
    {
      features = new List<string>();
      document.LoadXml(xml);
      ParseXml();
    }
    #endregion

    private void ParseXml()
    {
      // Any missing node or bad value ends parsing with a FormatException for the caller, which
      // then treats the manifest as not read.
      try
      {
        XmlNode versionNode = document.SelectSingleNode("/Manifest/Version");
        // The Version constructor needs two to four numeric parts, such as "1.2.3"; anything else
        // throws and is rewrapped below.
        version = new Version(Common.Decrypt(versionNode.InnerText));

        XmlNode uriNode = document.SelectSingleNode("/Manifest/Uri");
        uri = Common.Decrypt(uriNode.InnerText);

        XmlNode filenameNode = document.SelectSingleNode("/Manifest/Filename");
        filename = Common.Decrypt(filenameNode.InnerText);

        // Feature texts are kept as read, without Decrypt; a missing Features node fails here like
        // any other missing node.
        foreach (XmlNode feature in document.SelectSingleNode("/Manifest/Features").ChildNodes)
        {
          if (!string.IsNullOrEmpty(feature.InnerText))
          {
            // Adds to the existing list, so loading again keeps the features from earlier loads.
            Features.Add(feature.InnerText);
          }
        }

        XmlNode moreInfoUriNode = document.SelectSingleNode("/Manifest/MoreInfoUri");
        moreInfoUri = Common.Decrypt(moreInfoUriNode.InnerText);
      }
      catch (Exception e)
      {
        throw new FormatException("The update manifest could not be read.", e);
      }
    }

    #region xml stuff

    public void Save(string filename)
    {
      // Writes the held XML as it was loaded, so setting MoreInfoUri or Features does not change
      // what is saved.
      document.Save(filename);
    }

    public void Load(string filename)
    {
      document.Load(filename);
      ParseXml();
    }

    public void Load(System.IO.Stream stream)
    {
      document.Load(stream);
      ParseXml();
    }
    #endregion

    #region properties
    public string Uri
    {
      get { return uri; }
    }

    public string Filename
    {
      get { return filename; }
    }

    public Version Version
    {
      get { return version; }
    }
    #endregion
  }
}
