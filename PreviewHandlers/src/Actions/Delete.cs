/*
 * Defines the Delete, Open and Preview actions, each tagged with ActionAttributes for its name,
 * its group types and, for Preview, default status. Each one receives the item path, its FileType
 * and the container control through DoAction. Delete and Open show a message box when they fail,
 * while Preview rethrows exceptions to its caller.
 */
using System;
using System.Windows.Forms;
using PreviewHandlers.Attributes;
using PreviewHandlers.Enums;
using System.IO;
using PreviewHandlers.Interfaces;
using PreviewHandlers.AbstractClasses;

using PreviewHandlers.PreviewControls;




namespace PreviewHandlers.Actions
{
   [ActionAttributes(ActionName = "Delete", ActionsGroupTypes = new[] { GroupTypes.File, GroupTypes.Folder })]
   public class Delete : AbstractClasses.Action
   {

		public override void DoAction(string path, FileType parFileType, System.Windows.Forms.Control Preview_Container)
		{
			try 
			{
				// The branch follows the item's group type, so parFileType and its Group must be
				// set; a null raises an exception that becomes the generic message, and other
				// group types do nothing.
				if(parFileType.Group.GroupType == Enums.GroupTypes.File)
				{
                    DeleteFile(path);
				}

				else if(parFileType.Group.GroupType == Enums.GroupTypes.Folder)
				{
					DeleteDirectory(path);
				}
			}
			catch (Exception)
			{
				ShowError("An error occured while deleting");

			}
		}

		// Works depth first: for a\b\c.txt, DeleteDirectory(a) first deletes c.txt and then a\b,
		// then a's own files, then a itself. An exception midway leaves the tree partly deleted.
		public void DeleteDirectory(string source)
		{
			string[] directories = Directory.GetDirectories(source);

			foreach (string dir in directories)
			{
				DeleteDirectory(dir);
			}

			string[] files = Directory.GetFiles(source);

			foreach(string file in files)
			{
				DeleteFile(file);
			}

			Directory.Delete(source,true);
		}

		public void DeleteFile(string source)
		{
			File.Delete(source);
		}
	}


    [ActionAttributes(ActionName = "Open", ActionsGroupTypes = new[] { GroupTypes.File, GroupTypes.Folder })]
    public class Open : AbstractClasses.Action
    {
        public override void DoAction(string path, FileType parFileType, System.Windows.Forms.Control Preview_Container)
        {
			try
			{
				if(parFileType.Group.GroupType == Enums.GroupTypes.File)
				{
					if(base.FileExists(path))
					{
						System.Diagnostics.Process.Start(path);
				}
				}

				else
				{
					if(base.DirectoryExists(path))
					{

					}

				}
		}
        catch (Exception)
        {
            ShowError("An error occured while opening file");
        }
        }
   }


    [ActionAttributes(ActionName = "Preview", IsDefaultAction = true, ActionsGroupTypes = new[] { GroupTypes.File })]
    public class Preview : AbstractClasses.Action
    {
        public override void DoAction(string path, FileType parFileType, System.Windows.Forms.Control Preview_Container)
		{
			IPreview Previewer = null;
			try
			{
				if (base.FileExists(path))
				{
					// Takes the first control named pnlPreview at any depth under the container;
					// if there is none, indexing throws.
					Panel pnlPreview = (Panel)Preview_Container.Controls.Find("pnlPreview", true)[0];

					// The first child is disposed, and Clear then removes any other children
					// without disposing them.
					if (pnlPreview.Controls.Count > 0)
					{
						Control ctrl = pnlPreview.Controls[0];
						ctrl.Dispose();
					}

					pnlPreview.Controls.Clear();

					// Without a FileType or PreviewType, HTMLPreview is used. Any other type is
					// created through its parameterless constructor and must be both a Control and
					// an IPreview, or a cast throws.
					if (parFileType == null || parFileType.PreviewType == null)
					{
						Previewer = (IPreview)Activator.CreateInstance(typeof(HTMLPreview));
					}
					else
					{
						System.Type fileTypelocal = parFileType.PreviewType;
						Previewer = (IPreview)Activator.CreateInstance(fileTypelocal);
					}

					pnlPreview.Controls.Add((Control)Previewer);

					((Control)Previewer).Dock = DockStyle.Fill;
					((Control)Previewer).BackColor = System.Drawing.Color.White;
					((Control)Previewer).Margin = new Padding(0);
					
					Previewer.Preview(path);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

        // Repeats DoAction's steps for items that are not files: there is no existence check,
        // EMlPreview is the fallback, and PreviewParams is cast to PreviewParam, which throws if
        // it holds a different non-null type.
        public override void DoActionParam(ActionParam pActinonParams)
        {
            IPreview Previewer = null;

            try
            {
                Panel pnlPreview = (Panel)pActinonParams._Preview_Container.Controls.Find("pnlPreview", true)[0];

                if (pnlPreview.Controls.Count > 0)
                {
                    Control ctrl = pnlPreview.Controls[0];
                    ctrl.Dispose();
                }

                pnlPreview.Controls.Clear();

                if (pActinonParams._parFileType == null || pActinonParams._parFileType.PreviewType == null)
                {
                    Previewer = (IPreview)Activator.CreateInstance(typeof(EMlPreview));
                }
                else
                {
                    System.Type fileTypelocal = pActinonParams._parFileType.PreviewType;
                    Previewer = (IPreview)Activator.CreateInstance(fileTypelocal);
                }

                pnlPreview.Controls.Add((Control)Previewer);

                ((Control)Previewer).Dock = DockStyle.Fill;
                ((Control)Previewer).BackColor = System.Drawing.Color.White;
                ((Control)Previewer).Margin = new Padding(0);
                Previewer.Preview((PreviewParam)pActinonParams._PreviewParams);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
