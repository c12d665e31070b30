/*
 * Saves a MetalsDemoRichTextProp with SaveProp and reads the stream back with BinaryFormatter as
 * the host does, checking that the RTF text survives intact.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using GalneNia.MetalsDemo.View;
using Xunit;

namespace MetalsDemo.Tests
{
	public class RichTextPropTests
	{
		[Fact]
		public void SavedRichTextIsReadBackByTheHost()
		{
			MetalsDemoRichTextProp prop = new MetalsDemoRichTextProp();
			prop.RichText = @"{\rtf1 Fe 0.12 %}";
			MemoryStream stream = new MemoryStream();
			prop.SaveProp(stream);
			stream.Position = 0;

			MetalsDemoRichTextProp read = (MetalsDemoRichTextProp)new BinaryFormatter().Deserialize(stream);

			Assert.Equal(@"{\rtf1 Fe 0.12 %}", read.RichText);
		}
	}
}
