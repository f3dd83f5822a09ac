/*
 * An empty model that takes all of its members from ShareData.
 */
using SoldeRo.Base;

namespace SoldeRo.Model;

public class PageFLModel : ShareData
{
	public PageFLModel()
	{
	}
}
