/*
 * Replaces the built-in texts of the Infragistics print status dialog and print preview dialog
 * with values from the application's PrintService resource file. One static method writes each
 * value under the library's fixed resource key into two process-wide customizers: one for the
 * Infragistics.Win.Misc assembly and one for Infragistics.Win.Printing. The values are read
 * through the generated resource class at the moment of the call, so they follow the UI culture
 * current then. It has to run before these dialogs are created, because a control that has already
 * loaded a string keeps it.
 */
namespace Jalvirio.Fdm.Common.PrintService
{
    /// <summary>
    /// Holds no state of its own. Every effect of the call lands in the Infragistics customizer
    /// objects, so there is nothing here to dispose of or reset.
    /// </summary>
    internal static class ResourceCustomizer
    {
        /// <summary>
        /// Reads every value at the moment of the call, so it has to run after the UI culture is
        /// set. Calling it again writes the same keys with the values of the culture current at
        /// that time, which is how dialogs created later pick up a language change.
        /// </summary>
        public static void Customize()
        {
            // Customizer of the Infragistics.Win.Misc assembly. Only the four status dialog keys
            // are written to it. All preview keys further down go to the printing customizer
            // instead.
            var winResourceCustomizer = Infragistics.Win.Misc.Resources.Customizer;

            #region Status Dialogue

            // The first argument is the library's own resource name and must match it character
            // for character; a misspelt literal still compiles, so the compiler will not catch it.
            // The second argument is a property of the generated resource class, which looks the
            // value up through its ResourceManager for the current UI culture.
            winResourceCustomizer.SetCustomizedString("UltraStatusPrintDialog_Cancel", Resources.PrintService.Resources.UltraStatusPrintDialog_Cancel);
            // The label and both titles of the same status dialog follow. They stay on the Misc
            // customizer together with the cancel text above.
            winResourceCustomizer.SetCustomizedString("UltraStatusPrintDialog_Label", Resources.PrintService.Resources.UltraStatusPrintDialog_Label);
            winResourceCustomizer.SetCustomizedString("UltraStatusPrintDialog_PrintingTitle", Resources.PrintService.Resources.UltraStatusPrintDialog_PrintingTitle);
            winResourceCustomizer.SetCustomizedString("UltraStatusPrintDialog_Title", Resources.PrintService.Resources.UltraStatusPrintDialog_Title);

            #endregion // Status Dialogue

            #region Preview

            // Customizer of the Infragistics.Win.Printing assembly. Every remaining call in the
            // method writes to it, and the nested regions group the keys by preview area or tool.
            var printResourceCustomizer = Infragistics.Win.Printing.Resources.Customizer;

            #region Accessible Description

            // Accessible descriptions and names are read out by assistive software such as screen
            // readers rather than drawn on screen. A wrong value here will not show up in a purely
            // visual check of the preview.
            printResourceCustomizer.
               SetCustomizedString("AccessibleDescription_Preview",
               Resources.PrintService.Resources.AccessibleDescription_Preview);
            printResourceCustomizer.
               SetCustomizedString("AccessibleDescription_StatusBar",
               Resources.PrintService.Resources.AccessibleName_StatusBar);
            printResourceCustomizer.
               SetCustomizedString("AccessibleDescription_Thumbnail",
               Resources.PrintService.Resources.AccessibleDescription_Thumbnail);

            #endregion // Accessible Description

            #region Accessible Name

            // Accessible names for the preview, status bar and thumbnail areas, set one by one as
            // separate keys from the descriptions above.
            printResourceCustomizer.
               SetCustomizedString("AccessibleName_Preview",
               Resources.PrintService.Resources.AccessibleName_Preview);
            printResourceCustomizer.
               SetCustomizedString("AccessibleName_StatusBar",
               Resources.PrintService.Resources.AccessibleName_StatusBar);
            printResourceCustomizer.
               SetCustomizedString("AccessibleName_Thumbnail",
               Resources.PrintService.Resources.AccessibleName_Thumbnail);

            #endregion // Accessible Name

            #region Tool Customization

            // These keys name the preview's menu bar, standard toolbar and view toolbar rather
            // than single tools. Like everything below, they affect only preview dialogs built
            // after this call.
            printResourceCustomizer.
               SetCustomizedString("CustomizeImg_ToolBar_MenuBar",
               Resources.PrintService.Resources.CustomizeImg_ToolBar_MenuBar);
            printResourceCustomizer.
               SetCustomizedString("CustomizeImg_ToolBar_Standard",
               Resources.PrintService.Resources.CustomizeImg_ToolBar_Standard);
            printResourceCustomizer.
               SetCustomizedString("CustomizeImg_ToolBar_View",
               Resources.PrintService.Resources.CustomizeImg_ToolBar_View);

            #endregion // Tools Customization

            #region Page Preview Setup

            // Cancel text and selected-pages text of the row and column page selection.
            printResourceCustomizer.
               SetCustomizedString("PreviewRowColSelection_Cancel",
               Resources.PrintService.Resources.PreviewRowColSelection_Cancel);
            printResourceCustomizer.
               SetCustomizedString("PreviewRowColSelection_SelectedPages",
               Resources.PrintService.Resources.PreviewRowColSelection_SelectedPages);

            #endregion // Page Preview Setup

            #region Preview Caption Window

            // Caption of the preview dialog window. Because the customizer is static, this and
            // every key below apply to every print preview dialog in the process, not to one
            // instance.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_DialogCaption",
               Resources.PrintService.Resources.PrintPreview_DialogCaption);

            #endregion // Preview Caption Window

            #region View Close Button

            // From here on, most tools get two keys: the visible caption and a matching key ending
            // in _AccessibleDescription. When a tool is added or renamed, keep each pair together
            // so the shown and the spoken text come from the same resource entry pair.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_ClosePreview",
               Resources.PrintService.Resources.PrintPreview_Tool_ClosePreview);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_ClosePreview_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_ClosePreview_AccessibleDescription);

            #endregion // View Close Button

            #region View Context Menu

            // The three context menu entries get only caption keys. No accessible description keys
            // are set for them in this method.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_ContextMenuPreviewHand",
               Resources.PrintService.Resources.PrintPreview_Tool_ContextMenuPreviewHand);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_ContextMenuPreviewZoom",
               Resources.PrintService.Resources.PrintPreview_Tool_ContextMenuPreviewZoom);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_ContextMenuThumbnail",
               Resources.PrintService.Resources.PrintPreview_Tool_ContextMenuThumbnail);

            #endregion // View Context Menu

            #region View Continuous

            // Each call stores one independent key, so the order of the calls carries no meaning.
            // Pairs can be added, moved or regrouped into other regions without affecting the
            // rest.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Continuous",
               Resources.PrintService.Resources.PrintPreview_Tool_Continuous);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Continuous_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Continuous_AccessibleDescription);

            #endregion // View Continuous

            #region View Current Page

            // Caption and description pair for the current page view.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Current_Page",
               Resources.PrintService.Resources.PrintPreview_Tool_Current_Page);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Current_Page_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Current_Page_AccessibleDescription);

            #endregion // View Current Page

            #region View Zoom Tools

            // Dynamic zoom tool pair. Its status bar instruction text is a separate key,
            // StatusBar_DynamicZoom_Instructions, set near the end of the method.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Dynamic_Zoom_Tool",
               Resources.PrintService.Resources.PrintPreview_Tool_Dynamic_Zoom_Tool);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Dynamic_Zoom_Tool_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Dynamic_Zoom_Tool_AccessibleDescription);

            #endregion // View Zoom Tools

            #region View Page Thumbnails

            // Three pairs for the thumbnail pane follow: enlarge, reduce and show page numbers.
            // Each is a caption plus its accessible description.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Enlarge_Page_Thumbnails",
               Resources.PrintService.Resources.PrintPreview_Tool_Enlarge_Page_Thumbnails);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Enlarge_Page_Thumbnails_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Enlarge_Page_Thumbnails_AccessibleDescription);

            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Reduce_Page_Thumbnails",
               Resources.PrintService.Resources.PrintPreview_Tool_Reduce_Page_Thumbnails);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Reduce_Page_Thumbnails_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Reduce_Page_Thumbnails_AccessibleDescription);

            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Show_Page_Numbers",
               Resources.PrintService.Resources.PrintPreview_Tool_Show_Page_Numbers);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Show_Page_Numbers_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Show_Page_Numbers_AccessibleDescription);

            #endregion // View Page Thumbnails

            #region Exit

            // From the exit tool through the zoom tools, the regions follow the alphabetical order
            // of the tool key names. Keeping new keys in that order lets a maintainer find any
            // tool by its key. Exit and the close preview keys set earlier are separate entries,
            // so changing one leaves the other as it is.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Exit",
               Resources.PrintService.Resources.PrintPreview_Tool_Exit);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Exit_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Exit_AccessibleDescription);

            #endregion // Exit

            #region File Menu

            // Top-level menu caption, like the Tools and View menus further down. Any keyboard
            // mnemonic marker has to be part of the resource value itself, because this code
            // passes the value on unchanged.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_File",
               Resources.PrintService.Resources.PrintPreview_Tool_File);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_File_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_File_AccessibleDescription);

            #endregion // File Menu

            #region First Page

            // First page tool pair. The last, next and previous page tools sit in their own
            // regions further down, following the key order.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_First_Page",
               Resources.PrintService.Resources.PrintPreview_Tool_First_Page);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_First_Page_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_First_Page_AccessibleDescription);

            #endregion // First Page

            #region Goto Page

            // Go To tool pair.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Go_To",
               Resources.PrintService.Resources.PrintPreview_Tool_Go_To);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Go_To_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Go_To_AccessibleDescription);

            #endregion // Goto Page

            #region Hand Tool

            // Hand tool caption and description. Its status bar instruction text is set separately
            // near the end under StatusBar_Hand_Instructions, so the wording of both may need to
            // change together.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Hand_Tool",
               Resources.PrintService.Resources.PrintPreview_Tool_Hand_Tool);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Hand_Tool_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Hand_Tool_AccessibleDescription);

            #endregion // Hand Tool

            #region Last Page

            // Last page tool pair.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Last_Page",
               Resources.PrintService.Resources.PrintPreview_Tool_Last_Page);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Last_Page_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Last_Page_AccessibleDescription);

            #endregion // Last Page

            #region View Margin Width

            // Margin width view pair. The zoom drop-down has its own entry for the same view,
            // PrintPreview_ZoomListItem_MarginWidth, set later; keep both wordings consistent.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Margin_Width",
               Resources.PrintService.Resources.PrintPreview_Tool_Margin_Width);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Margin_Width_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Margin_Width_AccessibleDescription);

            #endregion // View Margin Width

            #region Next Page

            // Next page tool pair.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Next_Page",
               Resources.PrintService.Resources.PrintPreview_Tool_Next_Page);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Next_Page_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Next_Page_AccessibleDescription);

            #endregion // Next Page

            #region Next View

            // Next view tool pair, a separate key from next page above.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Next_View",
               Resources.PrintService.Resources.PrintPreview_Tool_Next_View);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Next_View_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Next_View_AccessibleDescription);

            #endregion // Next View

            #region View Page Layout

            // Page layout view pair.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Page_Layout",
               Resources.PrintService.Resources.PrintPreview_Tool_Page_Layout);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Page_Layout_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Page_Layout_AccessibleDescription);

            #endregion // View Page Layout

            #region Page Setup

            // Page setup tool pair.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Page_Setup",
               Resources.PrintService.Resources.PrintPreview_Tool_Page_Setup);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Page_Setup_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Page_Setup_AccessibleDescription);

            #endregion // Page Setup

            #region View Page Width

            // Page width view pair. Like margin width, it has a matching zoom drop-down entry,
            // PrintPreview_ZoomListItem_PageWidth, set later.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Page_Width",
               Resources.PrintService.Resources.PrintPreview_Tool_Page_Width);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Page_Width_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Page_Width_AccessibleDescription);

            #endregion // View Page Width

            #region Previous Page

            // Previous page tool pair.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Previous_Page",
               Resources.PrintService.Resources.PrintPreview_Tool_Previous_Page);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Previous_Page_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Previous_Page_AccessibleDescription);

            #endregion // Previous Page

            #region Previous View

            // Previous view tool pair.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Previous_View",
               Resources.PrintService.Resources.PrintPreview_Tool_Previous_View);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Previous_View_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Previous_View_AccessibleDescription);

            #endregion // Previous View

            #region Printing Tool

            // Print command inside the preview. The status dialog texts set at the top of the
            // method belong to the separate dialog keys on the Misc customizer.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Print",
               Resources.PrintService.Resources.PrintPreview_Tool_Print);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Print_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Print_AccessibleDescription);

            #endregion // Printing Tool

            #region Snapshot Tool

            // Keys are passed exactly as written. This key spells Snapshot, while the matching
            // status bar key near the end spells SnapShot, and each literal has to stay as the
            // library names it.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Snapshot_Tool",
               Resources.PrintService.Resources.PrintPreview_Tool_Snapshot_Tool);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Snapshot_Tool_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Snapshot_Tool_AccessibleDescription);

            #endregion // Snapshot Tool

            #region View Thumbnails

            // Thumbnails view pair.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Thumbnails",
               Resources.PrintService.Resources.PrintPreview_Tool_Thumbnails);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Thumbnails_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Thumbnails_AccessibleDescription);

            #endregion // View Thumbnails

            #region Tools Menu

            // Tools menu caption and description. The same mnemonic remark as for the File menu
            // applies.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Tools",
               Resources.PrintService.Resources.PrintPreview_Tool_Tools);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Tools_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Tools_AccessibleDescription);

            #endregion // Tools Menu

            #region View Menu

            // View menu caption and description.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_View",
               Resources.PrintService.Resources.PrintPreview_Tool_View);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_View_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_View_AccessibleDescription);

            #endregion // View Menu

            #region View Whole Page

            // Whole page view pair, matched by PrintPreview_ZoomListItem_WholePage in the zoom
            // drop-down entries below.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Whole_Page",
               Resources.PrintService.Resources.PrintPreview_Tool_Whole_Page);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Whole_Page_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Whole_Page_AccessibleDescription);

            #endregion // View Whole Page

            #region Zoom Tools

            // The largest group: the general zoom tool, zoom in and zoom out, and separate zoom in
            // and zoom out tool entries. Each has its own caption and description key, so the same
            // wording may need to be repeated across several resources.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Zoom",
               Resources.PrintService.Resources.PrintPreview_Tool_Zoom);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Zoom_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Zoom_AccessibleDescription);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Zoom_In",
               Resources.PrintService.Resources.PrintPreview_Tool_Zoom_In);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Zoom_In_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Zoom_In_AccessibleDescription);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Zoom_In_Tool",
               Resources.PrintService.Resources.PrintPreview_Tool_Zoom_In_Tool);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Zoom_In_Tool_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Zoom_In_Tool_AccessibleDescription);
            // The zoom increments entry gets a caption key only, with no accessible description
            // key.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Zoom_Increments",
               Resources.PrintService.Resources.PrintPreview_Tool_Zoom_Increments);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Zoom_Out",
               Resources.PrintService.Resources.PrintPreview_Tool_Zoom_Out);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Zoom_Out_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Zoom_Out_AccessibleDescription);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Zoom_Out_Tool",
               Resources.PrintService.Resources.PrintPreview_Tool_Zoom_Out_Tool);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_Tool_Zoom_Out_Tool_AccessibleDescription",
               Resources.PrintService.Resources.PrintPreview_Tool_Zoom_Out_Tool_AccessibleDescription);

            #endregion // Zoom Tools

            #region Tool Categories

            // Six category names follow, each with a caption key only and no accessible
            // description key.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_ToolCategory_Context_Menus",
               Resources.PrintService.Resources.PrintPreview_ToolCategory_Context_Menus);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_ToolCategory_File",
               Resources.PrintService.Resources.PrintPreview_ToolCategory_File);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_ToolCategory_Menus",
               Resources.PrintService.Resources.PrintPreview_ToolCategory_Menus);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_ToolCategory_Tools",
               Resources.PrintService.Resources.PrintPreview_ToolCategory_Tools);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_ToolCategory_View",
               Resources.PrintService.Resources.PrintPreview_ToolCategory_View);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_ToolCategory_Zoom_Mode",
               Resources.PrintService.Resources.PrintPreview_ToolCategory_Zoom_Mode);

            #endregion // Tool Categories

            #region Tool Tips

            // Tooltip texts for the close preview and zoom tools. These are keys of their own, so
            // changing a tool caption above does not change its tooltip.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_ToolTip_ClosePreview",
               Resources.PrintService.Resources.PrintPreview_ToolTip_ClosePreview);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_ToolTip_Zoom",
               Resources.PrintService.Resources.PrintPreview_ToolTip_Zoom);

            #endregion // Tool Tips

            #region Zoom List Item

            // The three named entries of the zoom drop-down. They correspond to the margin width,
            // page width and whole page views set above and should use the same terms.
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_ZoomListItem_MarginWidth",
               Resources.PrintService.Resources.PrintPreview_ZoomListItem_MarginWidth);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_ZoomListItem_PageWidth",
               Resources.PrintService.Resources.PrintPreview_ZoomListItem_PageWidth);
            printResourceCustomizer.
               SetCustomizedString("PrintPreview_ZoomListItem_WholePage",
               Resources.PrintService.Resources.PrintPreview_ZoomListItem_WholePage);

            #endregion // Zoom List Item

            #region Status Bar

            // Instruction texts for the status bar. They pair with the dynamic zoom, hand,
            // snapshot, zoom in and zoom out tools set above.
            printResourceCustomizer.
               SetCustomizedString("StatusBar_DynamicZoom_Instructions",
               Resources.PrintService.Resources.StatusBar_DynamicZoom_Instructions);
            printResourceCustomizer.
               SetCustomizedString("StatusBar_Hand_Instructions",
               Resources.PrintService.Resources.StatusBar_Hand_Instructions);
            // Page counter text of the status bar. The library, not this code, fills in any
            // values, so the resource value should keep whatever placeholders the library's own
            // default text contains.
            printResourceCustomizer.
               SetCustomizedString("StatusBar_Page_X_OF_X",
               Resources.PrintService.Resources.StatusBar_Page_X_OF_X);
            printResourceCustomizer.
               SetCustomizedString("StatusBar_SnapShot_Instructions",
               Resources.PrintService.Resources.StatusBar_SnapShot_Instructions);
            printResourceCustomizer.
               SetCustomizedString("StatusBar_ZoomIn_Instructions",
               Resources.PrintService.Resources.StatusBar_ZoomIn_Instructions);
            printResourceCustomizer.
               SetCustomizedString("StatusBar_ZoomOut_Instructions",
               Resources.PrintService.Resources.StatusBar_ZoomOut_Instructions);

            #endregion // Status Bar

            #region Document / Style Labels

            // These last two keys are the display names of the dialog's Document and Style
            // properties rather than on-screen tools. They are set here as well, so every string
            // the printing customizer gets from this method comes from the same resource class.
            printResourceCustomizer.
               SetCustomizedString("UltraPrintPreviewDialogActionList_P_Document_DisplayName",
               Resources.PrintService.Resources.UltraPrintPreviewDialogActionList_P_Document_DisplayName);
            printResourceCustomizer.
               SetCustomizedString("UltraPrintPreviewDialogActionList_P_Style_DisplayName",
               Resources.PrintService.Resources.UltraPrintPreviewDialogActionList_P_Style_DisplayName);

            #endregion // Document / Style Labels

            #endregion // Preview
        }
    }
}
