/*
 * Runs Converter end to end against the PowerPoint stub: each test writes a three-slide deck into
 * its own temporary folder and checks the pages, progress events, open presentations or failures
 * that Convert leaves behind. Pages are expected as Deck_Slide<n>.html in the save-at folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Microsoft.Office.Interop.PowerPoint;
using Xunit;

namespace SELVARIA.AuthorPoint.CM.Rebuild.HTML.PPT2HTMLXP.Tests
{
	// One class, so the tests never run in parallel against the one running PowerPoint.
	public class ConverterTests
	{
		private string dir=Directory.CreateTempSubdirectory().FullName;
		private string deck;

		// Writes a 720x540 pt deck of three slides, each holding its own text.
		public ConverterTests()
		{
			string[] texts={"Alpha","Beta","Gamma"};
			using(ZipArchive zip=ZipFile.Open(Path.Combine(dir,"Deck.pptx"),ZipArchiveMode.Create))
			{
				// 9144000 and 6858000 divided by 12700 in the stub give the 720 by 540 pt slide
				// size.
				Write(zip,"ppt/presentation.xml","<p:presentation xmlns:p=\"p\"><p:sldSz cx=\"9144000\" cy=\"6858000\"/></p:presentation>");
				for(int count=1 ; count<=3 ; count++)
					Write(zip,"ppt/slides/slide"+count+".xml","<p:sld xmlns:p=\"p\" xmlns:a=\"a\"><a:t>"+texts[count-1]+"</a:t></p:sld>");
			}
			deck=dir+"\\Deck.pptx";
		}
		private static void Write(ZipArchive zip,string pszEntry,string pszText)
		{
			using(StreamWriter writer=new StreamWriter(zip.CreateEntry(pszEntry).Open())){ writer.Write(pszText); }
		}
		private string Page(int inSlide){ return Path.Combine(dir,"Deck_Slide"+inSlide+".html"); }

		[Fact]
		public void PublishesEachChosenSlideAsItsOwnPage()
		{
			Assert.True(new Converter().Convert(deck,dir,true,"",new int[]{3,1}));
			Assert.Contains("Alpha",File.ReadAllText(Page(1)));
			Assert.Contains("Gamma",File.ReadAllText(Page(3)));
			Assert.DoesNotContain("Alpha",File.ReadAllText(Page(3)));
			Assert.False(File.Exists(Page(2)));
		}

		[Fact]
		public void BurnsTheWatermarkIntoTheMiddleOfEachSlide()
		{
			string pszPicture=Path.Combine(dir,"Mark.png");
			File.WriteAllBytes(pszPicture,new byte[]{137,80,78,71,13,10,26,10,0,0,0,13,73,72,68,82,0,0,0,200,0,0,0,100});
			new Converter().Convert(deck,dir,true,dir+"\\Mark.png",new int[]{1,3});
			// A 200 by 100 pt picture centred on the 720 by 540 pt slide sits at left
			// (720-200)/2=260 and top (540-100)/2=220.
			foreach(int inSlide in new int[]{1,3})
				Assert.Contains("left:260pt;top:220pt;width:200pt;height:100pt",File.ReadAllText(Page(inSlide)));
		}

		[Fact]
		public void RaisesProgressPerChosenSlideFromOneOnEveryCall()
		{
			Converter converter=new Converter();
			List<string> seen=new List<string>();
			converter.raiseEvent+=delegate(object sender,object e)
			{
				ProcessingSlideEventArgs args=(ProcessingSlideEventArgs)e;
				seen.Add(args.CurrentSlide+"/"+args.CurrentSlideIndex+"/"+args.TotalSlides);
			};
			converter.Convert(deck,dir,true,"",new int[]{3,1});
			converter.Convert(deck,dir,true,"",new int[]{3,1});
			// Each entry is position among the chosen slides, slide number and count. Slides come
			// in ascending order, 1 then 3, though asked as 3,1, and the second call starts again
			// from 1.
			Assert.Equal(new string[]{"1/1/2","2/3/2","1/1/2","2/3/2"},seen);
		}

		[Fact]
		public void LeavesThePresentationOpenOnlyWhenAsked()
		{
			// The list of open presentations is static in the stub, so a fresh ApplicationClass
			// sees what earlier calls left open.
			int inBefore=new ApplicationClass().Presentations.Count;
			new Converter().Convert(deck,dir,false,"",new int[]{1});
			Assert.Equal(inBefore+1,new ApplicationClass().Presentations.Count);
			new Converter().Convert(deck,dir,true,"",new int[]{1});
			Assert.Equal(inBefore+1,new ApplicationClass().Presentations.Count);
		}

		[Fact]
		public void ThrowsAndWritesNothingForABadPath()
		{
			// The copy is a deck the stub would open, so the failure expected for Deck.zip rests
			// on its name.
			File.Copy(Path.Combine(dir,"Deck.pptx"),Path.Combine(dir,"Deck.zip"));
			foreach(string pszPath in new string[]{Path.Combine(dir,"Deck.pptx"),dir+"\\Deck.zip",dir+"\\None.pptx"})
				Assert.ThrowsAny<Exception>(()=>new Converter().Convert(pszPath,dir,true,"",new int[]{1}));
			Assert.Empty(Directory.GetFiles(dir,"*.html"));
		}
	}
}
