/*
 * Loads a table of previewable file types and their groups from an XML file beside the assembly,
 * finds action classes by reflection, and sends each preview request to the single default action.
 * The constructor fixes the XML path and subscribes the Load handler. That handler fills the
 * groups and file types first, then registers each direct subclass of Action that carries
 * ActionAttributes. Preview_File and Preview_Object turn a file extension into a "*.ext" key and
 * look it up in the parsed file types. They pass the match, which may be null, together with this
 * control to a new instance of the default action. Disposal walks the preview panel's child
 * controls recursively before the panel and the base control are released.
 */
using PreviewHandlers.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Logger;
using PreviewHandlers.Interfaces;
using System.IO;
using PreviewHandlers.Enums;
using PreviewHandlers.AbstractClasses;

namespace PreviewHandlers
{
    /// <summary>
    /// UserControl that hosts the preview panel and keeps, for its lifetime, the file types, groups
    /// and action types read during Load. In the shown code the three lists are only appended to
    /// and never cleared.
    /// </summary>
    public class MainPreviewControl : UserControl
    {
        /// <summary>
        /// Used both as the source name in every log entry and as the control's Name in
        /// InitializeComponent.
        /// </summary>
        public const string CLASS_NAME = "MainPreviewControl";
        /// <summary>
        /// Static, so one logger is shared by every instance of this control.
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("");
        /// <summary>
        /// File types parsed from the XML. Preview_File and Preview_Object search it by
        /// SearchCriteria and use an entry only when exactly one matches.
        /// </summary>
        private List<FileType> fileTypes;
        /// <summary>
        /// Groups in XML order, one per recognised FileTypeGroup element. Each file type built
        /// inside a group points back at that same group instance.
        /// </summary>
        private List<FileTypeGroup> groups;
        /// <summary>
        /// Action classes found by reflection in the Load handler. Exactly one of them must be
        /// flagged default for any preview to run.
        /// </summary>
        private List<ActionType> actionTypes;
        /// <summary>
        /// Absolute path of the XML, built once in the constructor and read only during Load.
        /// </summary>
        private string m_FileTypesXML_Path;
        /// <summary>
        /// Designer container, disposed in Dispose only when disposing is true and it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Docked, auto-scrolling panel that fills the control. DisposeControls releases its
        /// children and then the panel itself.
        /// </summary>
        private System.Windows.Forms.Panel pnlPreview;

        /// <summary>
        /// The lists are created before InitializeComponent, so they already exist when the Load
        /// handler it subscribes runs.
        /// </summary>
        public MainPreviewControl()
        {
            fileTypes = new List<FileType>();
            groups = new List<FileTypeGroup>();
            actionTypes = new List<ActionType>();
           
            // The XML is looked up in an XML subfolder of the directory holding the executing
            // assembly, so an assembly in folder D gives D\XML\PreviewFileTypes.xml. The current
            // working directory plays no part.
            m_FileTypesXML_Path =System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\XML\\PreviewFileTypes.xml";
            // Besides building the panel, this subscribes MainPreviewControl_Load. No file types
            // or actions exist until the control's Load event fires.
            InitializeComponent();
        }

        /// <summary>
        /// Runs on the Load event, building groups and file types first and then registering action
        /// types. A preview requested before this has no data to match and no action to call, so it
        /// does nothing but still reports success.
        /// </summary>
        private void MainPreviewControl_Load(object sender, EventArgs e)
        {
            try
            {
                // Has its own try/catch, so a broken or missing XML still lets the action scan
                // below run.
                CreateFileTypesGroups();
                // GetTypes lists the types of this assembly only, so action classes defined in
                // other assemblies are never registered.
                foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
                {
                    // Only direct subclasses match. A class deriving from another Action subclass
                    // has a different BaseType and is skipped, and so is Action itself.
                    if (type.BaseType == typeof(PreviewHandlers.AbstractClasses.Action))
                    {
                        // Index 0 assumes the attribute is present. A direct subclass without
                        // ActionAttributes throws IndexOutOfRangeException; the catch below logs
                        // it, and every type after it in GetTypes order stays unregistered. The
                        // attribute is looked up three times, each time including inherited
                        // attributes.
                        string actionName = ((ActionAttributes)type.GetCustomAttributes(typeof(ActionAttributes), true)[0]).ActionName;
                        bool isDefault = ((ActionAttributes)type.GetCustomAttributes(typeof(ActionAttributes), true)[0]).IsDefaultAction;
                        GroupTypes[] groupTypes = ((ActionAttributes)type.GetCustomAttributes(typeof(ActionAttributes), true)[0]).ActionsGroupTypes;

                        // ActionType stores the class itself, not an instance; a new instance is
                        // created on every preview call.
                        ActionType actionType = new ActionType(actionName, type, isDefault);

                        // Copies the attribute's group types one by one into the ActionType's own
                        // list.
                        foreach (GroupTypes groupType in groupTypes)
                            actionType.ActionsGroupTypes.Add(groupType);

                        // Appended in GetTypes order. No single default is chosen here: the
                        // preview methods refuse to run when more than one action is flagged.
                        actionTypes.Add(actionType);
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are only logged. The control still loads, keeping whatever actions were
                // added before the error.
                m_objLogFile.LogError(CLASS_NAME," MainPreviewControl_Load ", ex);
            }            
        }

        /// <summary>
        /// Wrapper that logs anything escaping ReadFileTypesandGroups, so the Load handler never
        /// sees an XML error.
        /// </summary>
        private void CreateFileTypesGroups()
        {
            try
            {
                ReadFileTypesandGroups();
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, " CreateFileTypesGroups", ex);
            }
        }
        /// <summary>
        /// Reads each FileTypeGroup found under Category under FileTypes. Recognised groups become
        /// FileTypeGroup objects, and every element inside them becomes a FileType. Attribute
        /// returns null for an absent attribute, and reading Value then throws, so each null check
        /// here either passes or throws; it never skips.
        /// </summary>
        private void ReadFileTypesandGroups()
        {
            try
            {                
                // Returns null when loading fails. Descendants on null then throws, the outer
                // catch logs it, and both lists stay empty.
                XDocument xdoc = ReadXMLFile(m_FileTypesXML_Path);

                // Descendants searches at any depth, so FileTypes, Category and FileTypeGroup need
                // not be direct children of each other.
                var elmntFiles = from el in xdoc.Descendants("FileTypes").Descendants("Category").Descendants("FileTypeGroup")
                                 select el;

                // Groups are handled in document order, which is also their order in the groups
                // list.
                foreach (XElement node in elmntFiles)
                {
                    // A group without a GroupName attribute throws here. The outer catch then
                    // abandons this group and every later one, while groups and types already
                    // added are kept.
                    if (node.Attribute("GroupName").Value != null)
                    {
                        
                        // Matching is exact and case-sensitive. A GroupName outside the nine cases
                        // below, such as "pdf" or "Archive", is skipped without a log entry.
                        switch (node.Attribute("GroupName").Value)
                        {                            
                            // Each of the nine cases performs the same steps; only the accepted
                            // GroupName differs.
                            case "PDF":
                                {                                   
                                    //Get the Group
                                    FileTypeGroup objGroup = new FileTypeGroup();
                                    // Always one of the nine case labels, since it is the value
                                    // the switch matched.
                                    objGroup.GroupName = node.Attribute("GroupName").Value;
                                    
                                    // GroupType, ShowInExplorer and HeaderName are all required in
                                    // practice. An absent one throws and ends parsing of this
                                    // group and all later groups.
                                    if (node.Attribute("GroupType").Value != null)
                                    {
                                        // Text that names no GroupTypes member falls back to
                                        // GroupTypes.File inside GetGroupType.
                                        objGroup.GroupType = GetGroupType(node.Attribute("GroupType").Value);
                                    }
                                    if (node.Attribute("ShowInExplorer").Value != null)
                                    {
                                        // Convert.ToBoolean accepts only "true" or "false" in any
                                        // letter case, with surrounding whitespace allowed. Text
                                        // such as "1" or "yes" throws FormatException, which the
                                        // outer handler catches, ending the group loop.
                                        objGroup.ShowInExplorer = Convert.ToBoolean( node.Attribute("ShowInExplorer").Value);
                                    }
                                    if (node.Attribute("HeaderName").Value != null)
                                    {
                                        objGroup.HeaderName = node.Attribute("HeaderName").Value;
                                    }
                                    // Added before its file types are read, so the group survives
                                    // even if parsing its children fails.
                                    groups.Add(objGroup);

                                    // Errors among the children are caught here. A bad entry ends
                                    // only this group's children, and the outer loop moves on to
                                    // the next group.
                                    try
                                    {
                                        // Descendants yields every element below the group at any
                                        // depth, and each one is read as a file type whatever its
                                        // element name.
                                        foreach (XElement childNode in node.Descendants())
                                        {
                                            XElement file = childNode;
                                            FileType objFileType = new FileType();
                                            // Description, SearchCriteria, PreviewType and
                                            // FileTypeGroupName must all be present. The first
                                            // absent one throws, this FileType is never added, and
                                            // the remaining children of the group are skipped.
                                            if (file.Attribute("Description").Value != null)
                                            {
                                                objFileType.Description = file.Attribute("Description").Value;
                                            }
                                            if (file.Attribute("SearchCriteria").Value != null)
                                            {
                                                // Stored verbatim and compared exactly later. The
                                                // preview methods build lowercase keys such as
                                                // "*.pdf", so an entry written "*.PDF" never
                                                // matches.
                                                objFileType.SearchCriteria = file.Attribute("SearchCriteria").Value;
                                            }
                                            if (file.Attribute("PreviewType").Value != null)
                                            {
                                                // Maps the name to a control type; unknown names
                                                // fall back to HTMLPreview.
                                                objFileType.PreviewType = GetPreviewType(file.Attribute("PreviewType").Value);
                                            }
                                            // Only the attribute's presence matters. Its value is
                                            // not compared, and the file type is linked to the
                                            // enclosing group object.
                                            if (file.Attribute("FileTypeGroupName").Value != null)
                                            {
                                                objFileType.Group = objGroup;
                                            }
                                            // Several entries may share one SearchCriteria, but
                                            // the preview methods then see more than one match and
                                            // use none of them.
                                            fileTypes.Add(objFileType);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Only logged. File types of this group added before the
                                        // failure remain in fileTypes.
                                        m_objLogFile.LogError(CLASS_NAME, " ReadFileTypesandGroups foreach SubNodes", ex);
                                    }
                                    break;
                                }
                                
                            // Images groups follow the same steps as PDF. A failure among this
                            // group's children leaves the groups before and after it untouched.
                            case "Images":
                                {
                                    //Get the Group
                                    FileTypeGroup objGroup = new FileTypeGroup();
                                    objGroup.GroupName = node.Attribute("GroupName").Value;
                                    if (node.Attribute("GroupType").Value != null)
                                    {
                                        objGroup.GroupType = GetGroupType(node.Attribute("GroupType").Value);
                                    }
                                    if (node.Attribute("ShowInExplorer").Value != null)
                                    {
                                        objGroup.ShowInExplorer = Convert.ToBoolean(node.Attribute("ShowInExplorer").Value);
                                    }
                                    if (node.Attribute("HeaderName").Value != null)
                                    {
                                        objGroup.HeaderName = node.Attribute("HeaderName").Value;
                                    }


                                    // As in every case, the group is stored before its children
                                    // are parsed.
                                    groups.Add(objGroup);

                                    try
                                    {
                                        foreach (XElement childNode in node.Descendants())
                                        {
                                            XElement file = childNode;
                                            FileType objFileType = new FileType();
                                            if (file.Attribute("Description").Value != null)
                                            {
                                                objFileType.Description = file.Attribute("Description").Value;
                                            }
                                            if (file.Attribute("SearchCriteria").Value != null)
                                            {
                                                objFileType.SearchCriteria = file.Attribute("SearchCriteria").Value;
                                            }
                                            if (file.Attribute("PreviewType").Value != null)
                                            {
                                                objFileType.PreviewType = GetPreviewType(file.Attribute("PreviewType").Value);
                                            }
                                            if (file.Attribute("FileTypeGroupName").Value != null)
                                            {
                                                objFileType.Group = objGroup;
                                            }
                                            fileTypes.Add(objFileType);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        m_objLogFile.LogError(CLASS_NAME, " ReadFileTypesandGroups foreach SubNodes", ex);
                                    }
                                    break;
                                }
                                
                            // The group name "Other" is unrelated to the PreviewType value
                            // "Other", which GetPreviewType maps to HTMLPreview.
                            case "Other":
                                {
                                    //Get the Group
                                    FileTypeGroup objGroup = new FileTypeGroup();
                                    objGroup.GroupName = node.Attribute("GroupName").Value;
                                    if (node.Attribute("GroupType").Value != null)
                                    {
                                        objGroup.GroupType = GetGroupType(node.Attribute("GroupType").Value);
                                    }
                                    if (node.Attribute("ShowInExplorer").Value != null)
                                    {
                                        objGroup.ShowInExplorer = Convert.ToBoolean(node.Attribute("ShowInExplorer").Value);
                                    }
                                    if (node.Attribute("HeaderName").Value != null)
                                    {
                                        objGroup.HeaderName = node.Attribute("HeaderName").Value;
                                    }


                                    groups.Add(objGroup);

                                    try
                                    {
                                        foreach (XElement childNode in node.Descendants())
                                        {
                                            XElement file = childNode;
                                            FileType objFileType = new FileType();
                                            if (file.Attribute("Description").Value != null)
                                            {
                                                objFileType.Description = file.Attribute("Description").Value;
                                            }
                                            if (file.Attribute("SearchCriteria").Value != null)
                                            {
                                                objFileType.SearchCriteria = file.Attribute("SearchCriteria").Value;
                                            }
                                            if (file.Attribute("PreviewType").Value != null)
                                            {
                                                objFileType.PreviewType = GetPreviewType(file.Attribute("PreviewType").Value);
                                            }
                                            if (file.Attribute("FileTypeGroupName").Value != null)
                                            {
                                                objFileType.Group = objGroup;
                                            }
                                            fileTypes.Add(objFileType);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        m_objLogFile.LogError(CLASS_NAME, " ReadFileTypesandGroups foreach SubNodes", ex);
                                    }
                                    break;
                                }
                                
                            // Each matching element yields its own FileTypeGroup object, so two
                            // Video elements produce two separate groups with separate file types.
                            case "Video":
                                {
                                    //Get the Group
                                    FileTypeGroup objGroup = new FileTypeGroup();
                                    objGroup.GroupName = node.Attribute("GroupName").Value;
                                    if (node.Attribute("GroupType").Value != null)
                                    {
                                        objGroup.GroupType = GetGroupType(node.Attribute("GroupType").Value);
                                    }
                                    if (node.Attribute("ShowInExplorer").Value != null)
                                    {
                                        objGroup.ShowInExplorer = Convert.ToBoolean(node.Attribute("ShowInExplorer").Value);
                                    }
                                    if (node.Attribute("HeaderName").Value != null)
                                    {
                                        objGroup.HeaderName = node.Attribute("HeaderName").Value;
                                    }


                                    groups.Add(objGroup);

                                    try
                                    {
                                        foreach (XElement childNode in node.Descendants())
                                        {
                                            XElement file = childNode;
                                            FileType objFileType = new FileType();
                                            if (file.Attribute("Description").Value != null)
                                            {
                                                objFileType.Description = file.Attribute("Description").Value;
                                            }
                                            if (file.Attribute("SearchCriteria").Value != null)
                                            {
                                                objFileType.SearchCriteria = file.Attribute("SearchCriteria").Value;
                                            }
                                            if (file.Attribute("PreviewType").Value != null)
                                            {
                                                objFileType.PreviewType = GetPreviewType(file.Attribute("PreviewType").Value);
                                            }
                                            if (file.Attribute("FileTypeGroupName").Value != null)
                                            {
                                                objFileType.Group = objGroup;
                                            }
                                            fileTypes.Add(objFileType);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        m_objLogFile.LogError(CLASS_NAME, " ReadFileTypesandGroups foreach SubNodes", ex);
                                    }
                                    break;
                                }
                                
                            // Audio groups follow the same steps as PDF.
                            case "Audio":
                                {
                                    //Get the Group
                                    FileTypeGroup objGroup = new FileTypeGroup();
                                    objGroup.GroupName = node.Attribute("GroupName").Value;
                                    if (node.Attribute("GroupType").Value != null)
                                    {
                                        objGroup.GroupType = GetGroupType(node.Attribute("GroupType").Value);
                                    }
                                    if (node.Attribute("ShowInExplorer").Value != null)
                                    {
                                        objGroup.ShowInExplorer = Convert.ToBoolean(node.Attribute("ShowInExplorer").Value);
                                    }
                                    if (node.Attribute("HeaderName").Value != null)
                                    {
                                        objGroup.HeaderName = node.Attribute("HeaderName").Value;
                                    }


                                    groups.Add(objGroup);

                                    try
                                    {
                                        foreach (XElement childNode in node.Descendants())
                                        {
                                            XElement file = childNode;
                                            FileType objFileType = new FileType();
                                            if (file.Attribute("Description").Value != null)
                                            {
                                                objFileType.Description = file.Attribute("Description").Value;
                                            }
                                            if (file.Attribute("SearchCriteria").Value != null)
                                            {
                                                objFileType.SearchCriteria = file.Attribute("SearchCriteria").Value;
                                            }
                                            if (file.Attribute("PreviewType").Value != null)
                                            {
                                                objFileType.PreviewType = GetPreviewType(file.Attribute("PreviewType").Value);
                                            }
                                            if (file.Attribute("FileTypeGroupName").Value != null)
                                            {
                                                objFileType.Group = objGroup;
                                            }
                                            fileTypes.Add(objFileType);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        m_objLogFile.LogError(CLASS_NAME, " ReadFileTypesandGroups foreach SubNodes", ex);
                                    }
                                    break;
                                }
                                
                            // Text groups follow the same steps as PDF.
                            case "Text":
                                {
                                    //Get the Group
                                    FileTypeGroup objGroup = new FileTypeGroup();
                                    objGroup.GroupName = node.Attribute("GroupName").Value;
                                    if (node.Attribute("GroupType").Value != null)
                                    {
                                        objGroup.GroupType = GetGroupType(node.Attribute("GroupType").Value);
                                    }
                                    if (node.Attribute("ShowInExplorer").Value != null)
                                    {
                                        objGroup.ShowInExplorer = Convert.ToBoolean(node.Attribute("ShowInExplorer").Value);
                                    }
                                    if (node.Attribute("HeaderName").Value != null)
                                    {
                                        objGroup.HeaderName = node.Attribute("HeaderName").Value;
                                    }


                                    groups.Add(objGroup);

                                    try
                                    {
                                        foreach (XElement childNode in node.Descendants())
                                        {
                                            XElement file = childNode;
                                            FileType objFileType = new FileType();
                                            if (file.Attribute("Description").Value != null)
                                            {
                                                objFileType.Description = file.Attribute("Description").Value;
                                            }
                                            if (file.Attribute("SearchCriteria").Value != null)
                                            {
                                                objFileType.SearchCriteria = file.Attribute("SearchCriteria").Value;
                                            }
                                            if (file.Attribute("PreviewType").Value != null)
                                            {
                                                objFileType.PreviewType = GetPreviewType(file.Attribute("PreviewType").Value);
                                            }
                                            if (file.Attribute("FileTypeGroupName").Value != null)
                                            {
                                                objFileType.Group = objGroup;
                                            }
                                            fileTypes.Add(objFileType);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        m_objLogFile.LogError(CLASS_NAME, " ReadFileTypesandGroups foreach SubNodes", ex);
                                    }
                                    break;
                                }
                                
                            // HTML groups follow the same steps; a child with an unrecognised
                            // PreviewType here still renders through HTMLPreview.
                            case "HTML":
                                {
                                    //Get the Group
                                    FileTypeGroup objGroup = new FileTypeGroup();
                                    objGroup.GroupName = node.Attribute("GroupName").Value;
                                    if (node.Attribute("GroupType").Value != null)
                                    {
                                        objGroup.GroupType = GetGroupType(node.Attribute("GroupType").Value);
                                    }
                                    if (node.Attribute("ShowInExplorer").Value != null)
                                    {
                                        objGroup.ShowInExplorer = Convert.ToBoolean(node.Attribute("ShowInExplorer").Value);
                                    }
                                    if (node.Attribute("HeaderName").Value != null)
                                    {
                                        objGroup.HeaderName = node.Attribute("HeaderName").Value;
                                    }


                                    groups.Add(objGroup);

                                    try
                                    {
                                        foreach (XElement childNode in node.Descendants())
                                        {
                                            XElement file = childNode;
                                            FileType objFileType = new FileType();
                                            if (file.Attribute("Description").Value != null)
                                            {
                                                objFileType.Description = file.Attribute("Description").Value;
                                            }
                                            if (file.Attribute("SearchCriteria").Value != null)
                                            {
                                                objFileType.SearchCriteria = file.Attribute("SearchCriteria").Value;
                                            }
                                            if (file.Attribute("PreviewType").Value != null)
                                            {
                                                objFileType.PreviewType = GetPreviewType(file.Attribute("PreviewType").Value);
                                            }
                                            if (file.Attribute("FileTypeGroupName").Value != null)
                                            {
                                                objFileType.Group = objGroup;
                                            }
                                            fileTypes.Add(objFileType);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        m_objLogFile.LogError(CLASS_NAME, " ReadFileTypesandGroups foreach SubNodes", ex);
                                    }
                                    break;
                                }
                                
                            // EML groups follow the same steps as PDF.
                            case "EML":
                                {
                                    //Get the Group
                                    FileTypeGroup objGroup = new FileTypeGroup();
                                    objGroup.GroupName = node.Attribute("GroupName").Value;
                                    if (node.Attribute("GroupType").Value != null)
                                    {
                                        objGroup.GroupType = GetGroupType(node.Attribute("GroupType").Value);
                                    }
                                    if (node.Attribute("ShowInExplorer").Value != null)
                                    {
                                        objGroup.ShowInExplorer = Convert.ToBoolean(node.Attribute("ShowInExplorer").Value);
                                    }
                                    if (node.Attribute("HeaderName").Value != null)
                                    {
                                        objGroup.HeaderName = node.Attribute("HeaderName").Value;
                                    }


                                    groups.Add(objGroup);

                                    try
                                    {
                                        foreach (XElement childNode in node.Descendants())
                                        {
                                            XElement file = childNode;
                                            FileType objFileType = new FileType();
                                            if (file.Attribute("Description").Value != null)
                                            {
                                                objFileType.Description = file.Attribute("Description").Value;
                                            }
                                            if (file.Attribute("SearchCriteria").Value != null)
                                            {
                                                objFileType.SearchCriteria = file.Attribute("SearchCriteria").Value;
                                            }
                                            if (file.Attribute("PreviewType").Value != null)
                                            {
                                                objFileType.PreviewType = GetPreviewType(file.Attribute("PreviewType").Value);
                                            }
                                            if (file.Attribute("FileTypeGroupName").Value != null)
                                            {
                                                objFileType.Group = objGroup;
                                            }
                                            fileTypes.Add(objFileType);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        m_objLogFile.LogError(CLASS_NAME, " ReadFileTypesandGroups foreach SubNodes", ex);
                                    }
                                    break;
                                }
                                
                            // Last recognised name. Any other GroupName falls through the switch,
                            // producing no group and no file types.
                            case "Office":
                                {
                                    //Get the Group
                                    FileTypeGroup objGroup = new FileTypeGroup();
                                    objGroup.GroupName = node.Attribute("GroupName").Value;
                                    if (node.Attribute("GroupType").Value != null)
                                    {
                                        objGroup.GroupType = GetGroupType(node.Attribute("GroupType").Value);
                                    }
                                    if (node.Attribute("ShowInExplorer").Value != null)
                                    {
                                        objGroup.ShowInExplorer = Convert.ToBoolean(node.Attribute("ShowInExplorer").Value);
                                    }
                                    if (node.Attribute("HeaderName").Value != null)
                                    {
                                        objGroup.HeaderName = node.Attribute("HeaderName").Value;
                                    }


                                    groups.Add(objGroup);

                                    try
                                    {
                                        foreach (XElement childNode in node.Descendants())
                                        {
                                            XElement file = childNode;
                                            FileType objFileType = new FileType();
                                            if (file.Attribute("Description").Value != null)
                                            {
                                                objFileType.Description = file.Attribute("Description").Value;
                                            }
                                            if (file.Attribute("SearchCriteria").Value != null)
                                            {
                                                objFileType.SearchCriteria = file.Attribute("SearchCriteria").Value;
                                            }
                                            if (file.Attribute("PreviewType").Value != null)
                                            {
                                                objFileType.PreviewType = GetPreviewType(file.Attribute("PreviewType").Value);
                                            }
                                            if (file.Attribute("FileTypeGroupName").Value != null)
                                            {
                                                objFileType.Group = objGroup;
                                            }
                                            fileTypes.Add(objFileType);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        m_objLogFile.LogError(CLASS_NAME, " ReadFileTypesandGroups foreach SubNodes", ex);
                                    }
                                    break;
                                }
                                
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached on a failed XML load, a missing group attribute or a bad ShowInExplorer
                // value. Whatever was added before the failure stays in the lists.
                m_objLogFile.LogError(CLASS_NAME, " showSettingsWindow() Reading Configurable settings xml File ", ex);
            }
        }
                
        /// <summary>
        /// Maps a PreviewType name to the control class that renders it by exact, case-sensitive
        /// comparison. "PdfPreview" gives PdfPreview, while "pdfpreview", "Other", an empty string
        /// or any unknown name gives HTMLPreview.
        /// </summary>
        private Type GetPreviewType(string p_strPreviewType)
        {
            try
            {
                if(p_strPreviewType== "EMLPreview")
                {
                    return typeof(PreviewHandlers.PreviewControls.EMlPreview);
                }
                if (p_strPreviewType == "HTMLPreview")
                {
                    return typeof(PreviewHandlers.PreviewControls.HTMLPreview);
                }
                if (p_strPreviewType == "ImagePreview")
                {
                    return typeof(PreviewHandlers.PreviewControls.ImagePreview);
                }
                if (p_strPreviewType == "MediaPreview")
                {
                    return typeof(PreviewHandlers.PreviewControls.MediaPreview);
                }
                if (p_strPreviewType == "OfficeFilesPreviewControl")
                {
                    return typeof(PreviewHandlers.PreviewControls.OfficeFilesPreviewControl);
                }
                if (p_strPreviewType == "PdfPreview")
                {
                    return typeof(PreviewHandlers.PreviewControls.PdfPreview);
                }
                if (p_strPreviewType == "TextPreview")
                {
                    return typeof(PreviewHandlers.PreviewControls.TextPreview);
                }
                // Listed explicitly although the fallback below returns the same type.
                if (p_strPreviewType == "Other")
                {
                    return typeof(PreviewHandlers.PreviewControls.HTMLPreview);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, " GetPreviewType ", ex);
            }
            //default type
            return typeof(PreviewHandlers.PreviewControls.HTMLPreview);
        }
        
        /// <summary>
        /// Compares the text with each member's name, case-sensitively. "Folder" gives Folder,
        /// while "folder", an empty string or any unknown name falls back to File.
        /// </summary>
        private GroupTypes GetGroupType(string p_strGrpType)
        {
            try
            {
                if (GroupTypes.File.ToString()== p_strGrpType)
                    return GroupTypes.File;
                if (GroupTypes.Drive.ToString() == p_strGrpType)
                    return GroupTypes.Drive;
                if (GroupTypes.Folder.ToString() == p_strGrpType)
                    return GroupTypes.Folder;
                if (GroupTypes.FolderUp.ToString() == p_strGrpType)
                    return GroupTypes.FolderUp;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, " GetGroupType", ex);
            }            
            //default type
            return GroupTypes.File;
        }

        /// <summary>
        /// Returns the parsed document or null. A missing file or malformed XML is logged here
        /// rather than thrown, so the caller receives null instead.
        /// </summary>
        private XDocument ReadXMLFile(string p_strFilePath)
        {
            string strMethodName = "ReadXMLFile";
            XDocument xDoc = null;
            try
            {
                xDoc = XDocument.Load(p_strFilePath);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, ex);
            }
            return xDoc;
        }

        /// <summary>
        /// Previews a file on disk through the default action. Returns false only when something
        /// throws, including a null or invalid path or an exception from the action itself. Finding
        /// no file type, or no usable default action, still returns true with nothing shown.
        /// </summary>
        public bool Preview_File(string File_Path)
        {
            FileType fileType = null;
            try
            {
              
                // FileInfo only parses the path here, so the extension can be read whether or not
                // the file exists.
                FileInfo fi = new FileInfo(File_Path);

                // "Report.PDF" has extension ".PDF", giving the key "*.pdf"; a name without an
                // extension gives just "*". ToLower uses the current culture.
                string criteria = "*" + fi.Extension.ToLower();

                var fileTypeTemp = from t in fileTypes
                                   where t.SearchCriteria == criteria
                                   select t;

                // Zero matches or duplicate matches both leave fileType null, and the action below
                // is still called with it.
                if (fileTypeTemp.Count() == 1)
                    fileType = fileTypeTemp.First();

            
                //CallDefaultAction
                var actionTypeTemp = from a in actionTypes
                                     where a.IsDefaultAction
                                     select a;


                // With zero default actions, or more than one, no action runs at all.
                if (actionTypeTemp.Count() == 1)
                {
                    Type actionType = actionTypeTemp.First().Action;
                    // CreateInstance needs a public parameterless constructor, and a new action
                    // object is built for every call.
                    AbstractClasses.Action action = (AbstractClasses.Action)System.Activator.CreateInstance(actionType);
                    // The action receives the original path, the possibly null file type, and this
                    // control as the preview container.
                    action.DoAction(File_Path, fileType, this);
                }

                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "Preview_File", ex);
                return false;
            }
        }
        
        /// <summary>
        /// Same lookup as Preview_File, but the extension comes from the parameter object. The
        /// action receives a single ActionParam bundle through DoActionParam instead of separate
        /// arguments. A null parameter or extension throws, and the method returns false.
        /// </summary>
        public bool Preview_Object( PreviewParam p_object)
        {
            FileType fileType = null;
            ActionParam actionParam = null;
            try
            {

                // ".Msg" becomes "*.msg", while an extension given without its dot, such as "msg",
                // becomes "*msg".
                string criteria = "*" + p_object.m_preview_extension.ToLower();

                var fileTypeTemp = from t in fileTypes
                                   where t.SearchCriteria == criteria
                                   select t;

                // As in Preview_File, only a single match is used; otherwise the file type passed
                // on is null.
                if (fileTypeTemp.Count() == 1 )
                    fileType = fileTypeTemp.First();


                //CallDefaultAction
                var actionTypeTemp = from a in actionTypes
                                     where a.IsDefaultAction
                                     select a;

                if (actionTypeTemp.Count() == 1)
                {
                    // Built only when exactly one default action exists, so no bundle is made when
                    // nothing will run.
                    actionParam = new ActionParam();
                    actionParam._PreviewParams = p_object;
                    actionParam._parFileType = fileType;
                    actionParam._Preview_Container = this;

                    Type actionType = actionTypeTemp.First().Action;
                    AbstractClasses.Action action = (AbstractClasses.Action)System.Activator.CreateInstance(actionType);
                    // The action gets the caller's PreviewParam object itself, the looked-up file
                    // type and this control as container.
                    action.DoActionParam(actionParam);
                }

                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "Preview_File", ex);
                return false;
            }
        }

        /// <summary>
        /// Releases everything inside the preview panel, then the panel itself. Called from
        /// Dispose(bool); afterwards the panel is disposed and cannot host another preview.
        /// </summary>
        public void DisposeControls()
        {
            if (pnlPreview != null)
            {
                // Controls without children are disposed; containers that still hold children are
                // descended into instead, as DisposeAll does.
                DisposeAll(this.pnlPreview.Controls);
            }
            // Disposing the panel also releases any child controls it still holds.
            this.pnlPreview.Dispose();          
        }

        /// <summary>
        /// Walks a control tree depth-first: a control with children is recursed into, and a
        /// control without children is disposed. An exception anywhere ends the walk and is
        /// discarded.
        /// </summary>
        protected void DisposeAll(System.Windows.Forms.Control.ControlCollection ctrls)
        {
            try {
                if (ctrls != null)
                {
                    foreach (Control ctrl in ctrls)
                    {
                        // A Panel holding a Label and a Button is not disposed at this level, but
                        // the Label and the Button are.
                        if ((ctrl.Controls != null) && (ctrl.Controls.Count > 0))
                        {
                            DisposeAll(ctrl.Controls);
                        }
                         else
                            ctrl.Dispose();
                    }
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Disposes the designer container, then the preview controls, then the base control.
        /// DisposeControls runs whether disposing is true or false, and any exception from it is
        /// discarded, so base.Dispose is always reached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            try{
                DisposeControls();
            }catch (Exception ex){
            }

            // Runs last, after the preview panel and its children have already been released
            // above.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlPreview = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // pnlPreview
            // 
            this.pnlPreview.AutoScroll = true;
            this.pnlPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPreview.Location = new System.Drawing.Point(0, 0);
            this.pnlPreview.Name = "pnlPreview";
            this.pnlPreview.Size = new System.Drawing.Size(626, 361);
            this.pnlPreview.TabIndex = 0;
            // 
            // MainPreviewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlPreview);
            this.Name = CLASS_NAME;
            this.Size = new System.Drawing.Size(626, 361);
            this.Load += new System.EventHandler(this.MainPreviewControl_Load);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
