using System.Windows.Forms;
using System.ComponentModel;

namespace dissomaster
{
	/// <summary>
	/// Setting DoubleBuffered turns on OptimizedDoubleBuffer and AllPaintingInWmPaint. UserPaint is
	/// not set here, unlike the other two panels.
	/// </summary>
	public class BufferedFlowLayoutPanel : FlowLayoutPanel
	{
		private System.ComponentModel.IContainer components;

		public BufferedFlowLayoutPanel()
		{
			this.DoubleBuffered = true;
			InitializeComponent();
		}

		/// <summary>
		/// Initialize a new instance of the BufferedFlowLayoutPanel class
		/// and add it to the specified container.
		/// </summary>
		/// <param name="container">the System.ComponentModel.IContainer to add BufferedFlowLayoutPanel to</param>
		public BufferedFlowLayoutPanel(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			// This constructor skips InitializeComponent, so components stays null. The null check
			// in Dispose covers that.
			this.DoubleBuffered = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// components is null when the container constructor was used.
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion

	}

	/// <summary>
	/// A double-buffered panel.
	/// </summary>
	public class BufferedPanel : Panel
	{
		private System.ComponentModel.IContainer components;

		public BufferedPanel()
		{
			InitializeComponent();
			// AllPaintingInWmPaint skips the separate background erase, and OptimizedDoubleBuffer
			// draws into an off-screen buffer first. Together they avoid flicker; UserPaint makes
			// the control paint itself.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		/// <summary>
		/// Initialize a new instance of the BufferedPanel class
		/// and add it to the specified container.
		/// </summary>
		/// <param name="container">the System.ComponentModel.IContainer to add BufferedPanel to</param>
		public BufferedPanel(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			// InitializeComponent is not called here, so components stays null.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#endregion

	}


	/// <summary>
	/// Uses the same paint styles as BufferedPanel.
	/// </summary>
	public class BufferedTableLayoutPanel : TableLayoutPanel
    {
		private System.ComponentModel.IContainer components;

		public BufferedTableLayoutPanel()
		{
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			InitializeComponent();
		}

		public BufferedTableLayoutPanel(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion
	}

}
