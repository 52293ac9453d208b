using System;

namespace SELVARIA.AuthorPoint.CM.Rebuild.HTML.PPT2HTMLXP.Example
{
	public class Program
	{
		/// <summary>
		/// Converts the chosen slides of a presentation to one HTML page each
		/// </summary>
		/// <param name="pszArgs">Presentation, save-at folder, watermark ("" for none), slide numbers</param>
		public static void Main(string[] pszArgs)
		{
			if(pszArgs.Length<4)
			{
				Console.WriteLine("Usage: Example <presentation> <save-at folder> <watermark or \"\"> <slide> [slide ...]");
				return;
			}
			int[] pinSlides=new int[pszArgs.Length-3];
			for(int count=0 ; count<pinSlides.Length ; count++)
				pinSlides[count]=int.Parse(pszArgs[count+3]);
			Converter converter=new Converter();
			converter.raiseEvent+=new Converter.ProcessingSlide(OnProcessingSlide);
			Console.WriteLine(converter.Convert(pszArgs[0],pszArgs[1],true,pszArgs[2],pinSlides));
		}

		private static void OnProcessingSlide(object sender,object e)
		{
			ProcessingSlideEventArgs args=(ProcessingSlideEventArgs)e;
			Console.WriteLine("Slide "+args.CurrentSlideIndex+" ("+args.CurrentSlide+" of "+args.TotalSlides+")");
		}
	}
}
