/*
 * Holds a custom command code and the image indices that jobs return from ImageIndex.
 */
namespace Cylerio.NorbeLor
{
	public enum CustomCommand : int
	{
		PositionOfConfigFileHasChanged = 128,
	};

	public enum IndexOfImage : int
	{
		idxImageRss,
		idxImageXml,
		idxImageIe,
		idxImageImage,
		idxImageChannel,
		idxImageExcel
	}
}
