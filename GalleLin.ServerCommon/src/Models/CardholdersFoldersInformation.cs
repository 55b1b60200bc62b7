/*
 * Holds the two folder paths where cardholder images and signatures are kept.
 */
namespace GalleLin.ServerCommon.Models
{
	public class CardholdersFoldersInformation
	{
		public string CardholderImagesPath { get; set; }
		public string CardholderSignsPath { get; set; }
	}
}
