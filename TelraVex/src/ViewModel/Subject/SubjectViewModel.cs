/*
 * A view model with no state of its own; it only inherits the connectivity handling of
 * BaseViewModel, which pushes and pops the offline page.
 */
using TelraVex.Models.JsonParserModel;
using TelraVex.ViewModel.Base;

namespace TelraVex.ViewModel.Subject
{
    public class SubjectViewModel:BaseViewModel
    {
        public SubjectViewModel()
        {
        }
    }
}
