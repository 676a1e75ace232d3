/*
 * Adds a nested partial Styleable to the partial Resource class, declaring one public static int
 * array per styleable of the support and design libraries; no values are given here, so the arrays
 * stay null until they are assigned.
 */
namespace TelraVex.Droid
{
    public partial class Resource
    {
        /// <summary>
        /// The attribute arrays of the support and design libraries, filled by Styleable's constructor in
        /// Resource.designer.cs.
        /// </summary>
        public partial class Styleable
        {
            /// <summary>
            /// One declaration holds every array; an array read before it is assigned is null, so
            /// indexing it throws NullReferenceException. Names joined by an underscore, such as
            /// AppBarLayout_Layout or CoordinatorLayout_Layout, are arrays of their own, separate
            /// from AppBarLayout or CoordinatorLayout.
            /// </summary>
            public static int[] ActionBar, ActionBarLayout, ActionMenuItemView, ActionMenuView, ActionMode,
            ActivityChooserView, AdsAttrs, AlertDialog, AnimatedStateListDrawableCompat,
            AnimatedStateListDrawableItem, AnimatedStateListDrawableTransition, AppBarLayout,
            AppBarLayoutStates, AppBarLayout_Layout, AppCompatImageView, AppCompatSeekBar,
            AppCompatTextHelper, AppCompatTextView, AppCompatTheme, BottomAppBar,
            BottomNavigationView, BottomSheetBehavior_Layout, ButtonBarLayout, CardView, Chip,
            ChipGroup, CollapsingToolbarLayout, CollapsingToolbarLayout_Layout,
            ColorStateListItem, CompoundButton, CoordinatorLayout, CoordinatorLayout_Layout,
            DesignTheme, DrawerArrowToggle, FloatingActionButton,
            FloatingActionButton_Behavior_Layout, FlowLayout, FontFamily, FontFamilyFont,
            ForegroundLinearLayout, GradientColor, GradientColorItem, ItemsViewRendererTheme,
            LinearLayoutCompat, LinearLayoutCompat_Layout, ListPopupWindow, MaterialButton,
            MaterialCardView, MaterialComponentsTheme, MenuGroup, MenuItem, MenuView,
            NavigationView, PopupWindow, PopupWindowBackgroundState, RecycleListView,
            RecyclerView, ScrimInsetsFrameLayout, ScrollingViewBehavior_Layout, SearchView,
            Snackbar, SnackbarLayout, Spinner, StateListDrawable, StateListDrawableItem,
            SwitchCompat, TabItem, TabLayout, TextAppearance, TextInputLayout, ThemeEnforcement,
            Toolbar, View, ViewBackgroundHelper, ViewStubCompat;
        }
    }
}
