using System;
using System.IO;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace SELVARIA.AuthorPoint.CM.Rebuild.HTML.PPT2HTMLXP
{
	public class Converter
	{
		public delegate void ProcessingSlide(object sender,object e);
		
		public Converter()
		{
			
		}
		
		public event Converter.ProcessingSlide raiseEvent;
		private int currentSlideBeingProcessed=0;
		/// <summary>
		/// One args object is shared by every event raised, so handlers see its values change after
		/// they return.
		/// </summary>
		private ProcessingSlideEventArgs e=new ProcessingSlideEventArgs();
		
		/// <summary>
		/// Convert Method Responsible for conversion of Powerpoint slides to HTML
		/// </summary>
		/// <param name="pszFilNam">Input powerpoint file Path and Name</param>
		/// <param name="pszSaveAt">Directory path + base file name,to help differntiate
		///             between various files</param>
		/// <param name="pblClose">Whether the powerpoint file should be closed after conversion</param>
		/// <param name="pszWatMrkPicPath">Full path of watermark pic to be burned in slide</param>
		/// <param name="pinSlides">Array containing which slides need to be converted(indexes)</param>
		/// <returns>Boolean,true on succcess and false on failure</returns>
		public bool Convert(string pszFilNam,string pszSaveAt,bool pblClose,string pszWatMrkPicPath,int[] pinSlides)
		{	
			PowerPoint.Application application = null;

			application=new PowerPoint.ApplicationClass();
			
			PowerPoint.Presentation presentation=null;
			
			// Duplicate entries in pinSlides make TotalSlides larger than the number of slides
			// actually reported.
			e.TotalSlides=pinSlides.Length;
			currentSlideBeingProcessed=0;
			//If path of PPT file is wrong code will break so put a try and catch statement
			try
			{
					
					//Open the PPT file in application Powerpoint
					presentation = application.Presentations.Open(pszFilNam,Microsoft.Office.Core.MsoTriState.msoFalse,
					                                              Microsoft.Office.Core.MsoTriState.msoTrue,Microsoft.Office.Core.MsoTriState.msoFalse);
					presentation.WebOptions.ShowSlideAnimation=Microsoft.Office.Core.MsoTriState.msoTrue;
					presentation.WebOptions.IncludeNavigation=Microsoft.Office.Core.MsoTriState.msoFalse;
					// Keeps the text from the last backslash on, backslash included, so appending
					// it to pszSaveAt adds a path separator. Throws if the path has no backslash.
					pszFilNam=pszFilNam.Substring(pszFilNam.LastIndexOf("\\"));
					// Cuts at the first ".pp", covering both .ppt and .pps. For "\Deck.ppt" the
					// result is "\Deck", giving "<pszSaveAt>\Deck_Slide3.html" for slide 3. Throws
					// if ".pp" does not occur.
					pszFilNam=pszFilNam.Substring(0,pszFilNam.IndexOf(".pp"));
					pszSaveAt+=pszFilNam;
					//pszFilNam is used for naming the various files that have to be created
					//The html files are names as Originalname_SlideX.html
					//where X is the slide Number
					
					presentation.PageSetup.FirstSlideNumber=1;
				
					// Slides are 1-based, matching FirstSlideNumber set to 1 and the indexes
					// expected in pinSlides.
					for(int inSlideCount=1 ; inSlideCount<=presentation.Slides.Count ; ++inSlideCount)
				{
					//Publish slide if required i.e if the index is present in pinSlides
					if(PublishSlide(inSlideCount,pinSlides))
					{
						
					
							if(pszWatMrkPicPath!="")
							{
								// The picture is added to the open presentation itself, so with
								// pblClose false the watermark stays on the slide still open in
								// PowerPoint.
								PowerPoint.Shape oShape=presentation.Slides[inSlideCount].Shapes.AddPicture(pszWatMrkPicPath,Microsoft.Office.Core.MsoTriState.msoFalse,
								                                                                            Microsoft.Office.Core.MsoTriState.msoCTrue,0,0,1,1);
								oShape.ScaleHeight(1,Microsoft.Office.Core.MsoTriState.msoCTrue,Microsoft.Office.Core.MsoScaleFrom.msoScaleFromMiddle );
								oShape.ScaleWidth(1,Microsoft.Office.Core.MsoTriState.msoCTrue,Microsoft.Office.Core.MsoScaleFrom.msoScaleFromMiddle );
								
								// Centres the picture using the master's size. For example, a
								// 720x540 master and a 200x100 picture give Left 260 and Top 220.
								oShape.Top = (presentation.Slides[inSlideCount].Master.Height - oShape.Height)/2;
								oShape.Left = (presentation.Slides[inSlideCount].Master.Width - oShape.Width)/2;
								//Add Watermark if it has been taken as input
							}
						
							// The single publish object is pointed at one slide at a time, so each
							// chosen slide becomes its own HTML file.
							presentation.PublishObjects.Item(1).FileName=pszSaveAt + "_Slide"+inSlideCount.ToString()+".html";
		                  	presentation.PublishObjects.Item(1).SourceType=PowerPoint.PpPublishSourceType.ppPublishSlideRange;
		                  	presentation.PublishObjects.Item(1).RangeStart=inSlideCount;
		                  	presentation.PublishObjects.Item(1).RangeEnd=inSlideCount;
							//RangeStart and RangeEnd determine which slide needs to be published
							presentation.PublishObjects.Item(1).Publish();
					}
				}
				}
				catch(Exception ex)
				{
					throw(ex);
				}
				finally
				{
					//Clean up the memory by closing the slide if required
					if(pblClose){
					if(presentation!=null){presentation.Close();}}
					//If a single presentation is there then close the application
					else if(application.Presentations.Count==0){application.Quit();}
		        }
				return true;
		}

		/// <summary>
		/// Checks whether the slide being passed to the function is there in the
		/// indexes array
		/// </summary>
		/// <param name="pinIndex">Index of slide</param>
		/// <param name="pinSlides">Array containing slides being converted</param>
		/// <returns>Boolean,true on succcess and false on failure</returns>
		private bool PublishSlide(int pinIndex,int[] pinSlides)
		{
			for (int count = 0 ;count<pinSlides.Length ; count ++)
			{
				if (pinIndex == pinSlides[count])
				{
					// Counts only the chosen slides that are reached, so CurrentSlide runs
					// 1..TotalSlides while CurrentSlideIndex holds the real slide number.
					currentSlideBeingProcessed++;
					e.CurrentSlide=currentSlideBeingProcessed;
					e.CurrentSlideIndex=pinIndex;
					if(raiseEvent!=null)
						raiseEvent(this,e);
					return true ;
				}
			}
			return false;
		}
	}
	public class ProcessingSlideEventArgs
	{
		private int totalSlides=0;
		public int TotalSlides{
			set{totalSlides=value;}
			get{return totalSlides;}
		}
		private int currentSlide=0;
		public int CurrentSlide{
			set{currentSlide=value;}
			get{return currentSlide;}
		}
		private int currentSlideIndex=0;
		public int CurrentSlideIndex{
			set{currentSlideIndex=value;}
			get{return currentSlideIndex;}
		}
	}
}
