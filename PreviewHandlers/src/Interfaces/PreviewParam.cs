/*
 * Data for previewing an item that is not a file: a path, which starts empty, plus an object and
 * an extension, which start null.
 */
using System;
using System.Windows.Forms;


namespace PreviewHandlers.Interfaces
{
   public class PreviewParam
    {
       public string m_Preview_path;
       public object m_Preview_object;
       public string m_preview_extension;
       public PreviewParam()
       {
           m_Preview_path = String.Empty;
           m_Preview_object = null;
           m_preview_extension = null;
       }
    }
}
