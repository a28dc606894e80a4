using System;
using System.Windows.Forms;
using BASS_Interfaces;

namespace BASS_FORM_LIBRARY
{
	/// <summary>
	/// Base of every editor window: it keeps the helper that drives it, and tells the helper when
	/// the user closes the window.
	/// </summary>
	public class _SuperEditorForm : System.Windows.Forms.Form
	{
		protected ICommandEditorHelper callbackHandle;
		/// <summary>
		/// Set while the helper itself closes the window, so the helper is not told again.
		/// </summary>
		private bool closing = false;

		public _SuperEditorForm()
		{
			this.Closing += new System.ComponentModel.CancelEventHandler(this._SuperEditorForm_Closing);
		}

		public virtual void setObjectCallbackHandle(ICommandEditorHelper helper)
		{
			this.callbackHandle = helper;
		}

		public virtual void setSourceText(string text)
		{
			this.Text = text;
		}

		public virtual void appendSourceText(string text)
		{
			this.Text += text;
		}

		/// <summary>
		/// Closing the window with its close box tells the helper (CloseForm); a close that the
		/// helper asks for, or that happens before the helper has a controller, does not.
		/// </summary>
		private void _SuperEditorForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (closing || callbackHandle == null)
				return;
			closing = true;
			try
			{
				callbackHandle.CloseForm();
			}
			catch (NullReferenceException)
			{
			}
		}
	}
}
