// A plain stand-in for PowerPoint and its interop assemblies, which only reach PowerPoint over COM:
// it opens a .pptx, keeps the pictures added to its slides and publishes slides as plain HTML pages.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Microsoft.Office.Core
{
	public enum MsoTriState { msoTrue=-1, msoFalse=0, msoCTrue=1 }
	public enum MsoScaleFrom { msoScaleFromMiddle=1 }
}

namespace Microsoft.Office.Interop.PowerPoint
{
	using Microsoft.Office.Core;

	public enum PpPublishSourceType { ppPublishSlideRange=2 }

	// One running PowerPoint: every instance sees the same open presentations.
	public class Application
	{
		private static Presentations presentations=new Presentations();
		public Presentations Presentations{ get{return presentations;} }
		public void Quit(){ presentations.open.Clear(); }
		// A backslash is a directory separator, as on Windows.
		internal static string LocalPath(string pszPath){ return pszPath.Replace('\\',Path.DirectorySeparatorChar); }
	}
	public class ApplicationClass : Application { }

	public class Presentations
	{
		internal List<Presentation> open=new List<Presentation>();
		public int Count{ get{return open.Count;} }
		/// <summary>
		/// ReadOnly, Untitled and WithWindow are ignored and only a .pptx zip is read, where
		/// PowerPoint honours these arguments.
		/// </summary>
		public Presentation Open(string FileName,MsoTriState ReadOnly,MsoTriState Untitled,MsoTriState WithWindow)
		{
			Presentation presentation=new Presentation();
			using(ZipArchive zip=ZipFile.OpenRead(Application.LocalPath(FileName)))
			{
				XElement size=Read(zip,"ppt/presentation.xml").First(x=>x.Name.LocalName=="sldSz");
				Master master=new Master{ Width=(float)size.Attribute("cx")/12700, Height=(float)size.Attribute("cy")/12700 };
				for(int inSlide=1 ; zip.GetEntry("ppt/slides/slide"+inSlide+".xml")!=null ; ++inSlide)
					presentation.Slides.list.Add(new Slide{ Master=master,
						Text=string.Join(" ",Read(zip,"ppt/slides/slide"+inSlide+".xml").Where(x=>x.Name.LocalName=="t").Select(x=>x.Value)) });
			}
			presentation.owner=this;
			open.Add(presentation);
			return presentation;
		}
		private static IEnumerable<XElement> Read(ZipArchive zip,string pszEntry)
		{
			using(Stream stream=zip.GetEntry(pszEntry).Open()){ return XDocument.Load(stream).Descendants(); }
		}
	}

	public class Presentation
	{
		internal Presentations owner;
		public WebOptions WebOptions=new WebOptions();
		public PageSetup PageSetup=new PageSetup();
		public Slides Slides=new Slides();
		public PublishObjects PublishObjects;
		internal Presentation(){ PublishObjects=new PublishObjects{ publishObject=new PublishObject{ presentation=this } }; }
		public void Close(){ owner.open.Remove(this); }
	}
	public class WebOptions
	{
		public MsoTriState ShowSlideAnimation, IncludeNavigation;
	}
	public class PageSetup
	{
		public int FirstSlideNumber;
	}

	public class Slides
	{
		internal List<Slide> list=new List<Slide>();
		public int Count{ get{return list.Count;} }
		public Slide this[int Index]{ get{return list[Index-1];} }
	}
	public class Slide
	{
		internal string Text;
		public Master Master;
		public Shapes Shapes=new Shapes();
	}
	public class Master
	{
		public float Width, Height;
	}

	public class Shapes
	{
		internal List<Shape> list=new List<Shape>();
		/// <summary>
		/// LinkToFile and SaveWithDocument are ignored and only PNG sizes are read, unlike
		/// PowerPoint, which takes many picture formats.
		/// </summary>
		public Shape AddPicture(string FileName,MsoTriState LinkToFile,MsoTriState SaveWithDocument,float Left,float Top,float Width,float Height)
		{
			// PNG is the one format read: bytes 16..23 of its header hold width and height in pixels.
			string pszPath=Path.GetFullPath(Application.LocalPath(FileName));
			byte[] header=new byte[24];
			using(FileStream stream=File.OpenRead(pszPath)){ stream.ReadExactly(header); }
			Shape shape=new Shape{ Path=pszPath, Left=Left, Top=Top, Width=Width, Height=Height,
				OriginalWidth=BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(16)), OriginalHeight=BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(20)) };
			list.Add(shape);
			return shape;
		}
	}
	public class Shape
	{
		internal string Path;
		internal float OriginalWidth, OriginalHeight;
		public float Left, Top, Width, Height;

		// msoScaleFromMiddle, the one way here: the middle of the shape stays where it is.
		public void ScaleHeight(float Factor,MsoTriState RelativeToOriginalSize,MsoScaleFrom fScale)
		{
			float height=Factor*(RelativeToOriginalSize==MsoTriState.msoFalse ? Height : OriginalHeight);
			Top+=(Height-height)/2;
			Height=height;
		}
		public void ScaleWidth(float Factor,MsoTriState RelativeToOriginalSize,MsoScaleFrom fScale)
		{
			float width=Factor*(RelativeToOriginalSize==MsoTriState.msoFalse ? Width : OriginalWidth);
			Left+=(Width-width)/2;
			Width=width;
		}
	}

	public class PublishObjects
	{
		internal PublishObject publishObject;
		/// <summary>
		/// Index is ignored and the one publish object is returned, where PowerPoint indexes its
		/// collection from 1.
		/// </summary>
		public PublishObject Item(int Index){ return publishObject; }
	}
	public class PublishObject
	{
		internal Presentation presentation;
		public string FileName;
		public PpPublishSourceType SourceType;
		public int RangeStart, RangeEnd;

		// Writes FileName as one page holding the text and pictures of slides RangeStart..RangeEnd.
		public void Publish()
		{
			// SourceType and the WebOptions are ignored here, unlike PowerPoint's own web export.
			string html="<html><body>\n";
			for(int inSlide=RangeStart ; inSlide<=RangeEnd ; ++inSlide)
			{
				html+="<p>"+WebUtility.HtmlEncode(presentation.Slides[inSlide].Text)+"</p>\n";
				foreach(Shape shape in presentation.Slides[inSlide].Shapes.list)
					html+=string.Format(CultureInfo.InvariantCulture,"<img src=\"{0}\" style=\"position:absolute;left:{1}pt;top:{2}pt;width:{3}pt;height:{4}pt\">\n",
					                    WebUtility.HtmlEncode(shape.Path),shape.Left,shape.Top,shape.Width,shape.Height);
			}
			string pszPath=Application.LocalPath(FileName);
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(pszPath)));
			File.WriteAllText(pszPath,html+"</body></html>\n");
		}
	}
}
