using System;

// <summary>
// Contains classes related to Managing and reading Skype Files
// </summary>
namespace FileItems
{
    /// <summary>
    /// Represents a View object in skype device.
    /// This is just a class to hold the basic information about a view in skype database 
    /// </summary>
    public class View
    {
        /// <summary>
        /// Initializes a new instance of the FileItems.View class.
        /// </summary>
        public View()
        {
            // Every field starts null, so code reading a View made this way must check for null.
            m_strViewSchema = null;
            m_strViewName = null;
            m_ObjViewID = null;
        }

        /// <summary>
        /// Initializes a new instance of the FileItems.View class.
        /// </summary>
        /// <param name="p_strViewName">Name of the view in the skype device.</param>
        /// <param name="p_ObjViewID">Complete unique identifier for the view.</param>
        /// <param name="p_strViewSchema">The table definition for the given view.</param>
        public View(string p_strViewName, ViewID p_ObjViewID, string p_strViewSchema)
        {
            m_strViewName = p_strViewName;
            // The given ViewID object itself is stored, so this View and the caller share one
            // instance. Changes through either are seen by both.
            m_ObjViewID = p_ObjViewID;
            m_strViewSchema = p_strViewSchema;
        }

        /// <summary>
        /// The view name in the skype device.
        /// </summary>
        public string m_strViewName;

        /// <summary>
        /// The unique id of the View object.
        /// </summary>
        public ViewID m_ObjViewID;

        /// <summary>
        /// The view definition.
        /// </summary>
        public String m_strViewSchema;
    }


    /// <summary>
    /// Represents an A view object within the skype device.
    /// View is a virtual table created from the resultset of an existing query in the database.
    /// </summary>
    public class ViewID
    {
        /// <summary>
        /// Initializes a new instance of the FileItems.ViewID class.
        /// </summary>
        public ViewID()
        {
            m_strViewID = null;
            m_objFileID = null;
        }

        /// <summary>
        /// Initializes a new instance of the FileItems.ViewID class.
        /// </summary>
        /// <param name="p_strViewID">The string view id.</param>
        /// <param name="p_FileID">A reference to the file where the view is located</param>
        public ViewID(string p_strViewID, FileID p_FileID)
        {
            m_strViewID = p_strViewID;
            // The caller's FileID is kept as passed. Use the copy constructor when the ViewID
            // should hold its own FileID.
            m_objFileID = p_FileID;
        }

        /// <summary>
        /// Initializes a new instance of the FileItems.ViewID class.
        /// </summary>
        /// <param name="p_ObjViewID">The object values from which to be copied.</param>
        public ViewID(ViewID p_ObjViewID)
        {
            // This builds a new FileID from the source's rather than sharing the instance. The
            // view id string is shared, which needs no copy because .NET strings are immutable. A
            // null source throws NullReferenceException.
            m_objFileID = new FileID(p_ObjViewID.m_objFileID);
            m_strViewID = p_ObjViewID.m_strViewID;
        }


        /// <summary>
        /// The unique view id within the skype device.
        /// </summary>
        public string m_strViewID;

        /// <summary>
        /// A reference to the source file to which this view belongs.
        /// </summary>
        public FileID m_objFileID;
    }

}
