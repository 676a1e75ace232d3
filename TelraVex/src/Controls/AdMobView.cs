/*
 * A Xamarin.Forms view that draws nothing itself and carries two bindable string settings, an ad
 * unit id and a view type, for a platform renderer to read.
 */
using Xamarin.Forms;

namespace TelraVex.Controls
{
    public class AdMobView : View
    {        
        public static readonly BindableProperty AdUnitIdProperty  
                = BindableProperty.Create(nameof(AdUnitId), typeof(string), typeof(AdMobView));
        public string AdUnitId
        {
            get { return (string)GetValue(AdUnitIdProperty); }
            set { SetValue(AdUnitIdProperty, value); }
        }


        
        /// <summary>
        /// Defaults to null, and no change callback is set, so a new value triggers nothing within
        /// this class.
        /// </summary>
        public static readonly BindableProperty ViewTypeProperty = BindableProperty  
                .Create(propertyName: "ViewType",  
                        returnType: typeof(string),  
                        declaringType: typeof(AdMobView),  
                        defaultValue: default(string),  
                        propertyChanged: null); 
        public string ViewType
        {
            get { return (string)GetValue(ViewTypeProperty); }
            set { SetValue(ViewTypeProperty, value); }

        }
   
    }
}
