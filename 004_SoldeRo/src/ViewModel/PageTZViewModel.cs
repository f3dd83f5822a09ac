/*
 * Creates a PageTZModel in its constructor but keeps no reference to it.
 */
using SoldeRo.Model;

namespace SoldeRo.ViewModel
{
    /// <summary>
    /// 数值平台调速界面
    /// </summary>
    public class PageTZViewModel
    {
        public PageTZViewModel()
        {
            PageTZModel pageTZ = new PageTZModel();

        }
    }
}
