/*
 * Supplies mbox writers through the IWriterFactory contract: each CreateInstance call builds a new
 * MboxWriterExecution from the given parameters.
 */
using System.Runtime.CompilerServices;
using TORTEZA.Writer;

namespace TORTEZA.MboxWriter
{
	/// <summary>
	/// Summary description for MboxWriterFactory.
	/// </summary>
	public class MboxWriterFactory : IWriterFactory
	{
		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override IWriter CreateInstance(Writer.SysWriterCommon.CreateWriterParams p_objCreateParam)
		{
			// The factory holds no state of its own.
			IWriter objMboxWriter  = new MboxWriterExecution(p_objCreateParam);
			return objMboxWriter;

		}
		#endregion
	}

}
