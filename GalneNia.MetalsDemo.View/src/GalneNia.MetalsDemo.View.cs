/*
 * Holds a rich-text string as a serializable view property that stores a version number and the
 * text after the base class's data, plus an enum of stamp actions.
 */
using System;
using Sherpa.View;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace GalneNia.MetalsDemo.View
{
  [Serializable]
  public class MetalsDemoRichTextProp : SherpaViewProp, ISerializable
  {
    private string mRichText;
    private int mRichTextVersion = 1;

    public MetalsDemoRichTextProp()
    {}

    protected MetalsDemoRichTextProp(SerializationInfo info, StreamingContext ctxt) :
      base(info, ctxt)
    {
      info.GetInt32("RichTextVersion");
      this.mRichText = info.GetString("RichText");
    }

    /// <summary>
    /// The key names written here must match the ones the protected constructor reads back.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
      base.GetObjectData(info, ctxt);
      info.AddValue("RichTextVersion", this.mRichTextVersion);
      info.AddValue("RichText", this.mRichText);
    }
    public string RichText
    {
      get
      {
        return this.mRichText;
      }
      set
      {
        this.mRichText = value;
      }

    }

    public override void SaveProp(Stream stream)
    {

      BinaryFormatter formatter = new BinaryFormatter();
      // BinaryFormatter calls GetObjectData, so the stream carries the base data and then both
      // entries.
      formatter.Serialize(stream, this);
    }
  }

  /// <summary>
  /// The values are distinct bits, so they can be combined, e.g. EditedBy | Custom gives 5.
  /// </summary>
  public enum StampActions {
    EditedBy = 1,
    DateTime = 2,
    Custom = 4
  }
}
