/*
 * Builds an expandable hierarchy out of flat grid rows. Each row keeps a parent link and a child
 * list, and its first cell shows an expander image that toggles expansion on click. Expanding or
 * collapsing only changes visibility, and the change runs recursively down the subtree. Each
 * change to the child list, the expanded state or the mouse hover recomputes the image in cell 0.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Xceed.Grid;
using Xceed.Grid.Viewers;

namespace dissomaster
{
	/// <summary>
	/// This class is a data row that can itself contain other rows
	/// </summary>
	public class TreeDataRow : DataRow
	{
        public event EventHandler Expanded;
        public event EventHandler Collapsed;
        
        private TreeDataRow mParent;
		private List<TreeDataRow> mChildren = new List<TreeDataRow>();
		protected bool mExpanded = false;

		public TreeDataRow() {}

		protected TreeDataRow( TreeDataRow template ) : base( template )
		{
		}

        public TreeDataRow( RowSelector rowSelector ) : base( rowSelector ) 
        {
        }

        public TreeDataRow ParentRow
        {
            get { return mParent; }
        }

		public List<TreeDataRow> Children
		{
			get { return mChildren; }
		}

		protected override Cell CreateCell( Column parentColumn )
		{
			DataCell cell;
			// Column 0 holds the expander. It is read-only and cannot become current, so clicking
			// it only toggles the row.
			if ( parentColumn.Index == 0 )
			{
			    cell = new TreeDataCell( parentColumn );
			    cell.CellViewerManager = new ImageViewer();
			    cell.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;
			    cell.VerticalAlignment = VerticalAlignment.Top;
			    cell.ReadOnly = true;
			    cell.CanBeCurrent = false;
			    cell.Click += treeCol_Click;
			    cell.MouseEnter += treeCol_MouseEnter;
			    cell.MouseLeave += treeCol_MouseLeave;
			}
			else
				cell = new DataCell( parentColumn );

			return cell;
		}
		
		private void treeCol_MouseLeave( object sender, EventArgs e )
		{
			( ( TreeDataRow )( ( TreeDataCell )sender ).ParentRow ).UpdateImage();
		}

		private void treeCol_MouseEnter( object sender, EventArgs e )
		{
			( ( TreeDataRow )( ( TreeDataCell )sender ).ParentRow ).UpdateImage();
		}

		private void treeCol_Click( object sender, EventArgs e )
		{
			( ( TreeDataRow )( ( TreeDataCell )sender ).ParentRow ).Toggle();
		}
		
		public void AddChild( TreeDataRow child )
		{
			mChildren.Add( child );
			child.mParent = this;
			// A new child copies the current expanded state, so adding under a collapsed row keeps
			// the child hidden.
			child.Visible = mExpanded;
			UpdateImage();
		}
		
		public void RemoveChild( TreeDataRow child )
		{
			// A row parented elsewhere is left alone, but the image is still refreshed.
			if ( child.mParent == this )
			{
				mChildren.Remove( child );
				child.mParent = null;
			}
			UpdateImage();
		}
		
		public void RemoveAllChildren()
		{
            // RemoveChild removes from mChildren, so the loop walks a copy to avoid changing the
            // list it enumerates.
            TreeDataRow[] children = new TreeDataRow[ Children.Count ];
            Children.CopyTo( children );
			foreach ( TreeDataRow child in children )
                RemoveChild( child );
            UpdateImage();
		}
		
		public void Toggle()
		{
			if ( mExpanded )
				Collapse();
			else
				Expand();
		}

		public void Expand()
		{
			mExpanded = true;
			displayChildren( true );
			UpdateImage();
			OnExpand();
		}

		public void Collapse()
		{
			mExpanded = false;
			displayChildren( false );
			UpdateImage();
			OnCollapse();
		}

		public void UpdateImage()
		{
			System.Drawing.Image image = null;
			// A row without children gets a null image, so leaves show no expander.
			if ( mChildren.Count > 0 )
			{
				var cell = Cells[ 0 ] as TreeDataCell;
				if ( mExpanded )
					image = ( cell.IsHot ) ? StaticImages.ExpandImage : StaticImages.InactiveExpandImage;
				else
					image = ( cell.IsHot ) ? StaticImages.CollapseImage : StaticImages.InactiveCollapseImage;
			}
			Cells[ 0 ].Value = image;
			// This commits the image just assigned to cell 0.
			EndEdit();
		}

		protected void displayChildren( bool show )
		{
			foreach ( TreeDataRow child in mChildren )
			{
				if ( show )
					child.Show();
				else
					child.Hide();
			}
		}
		
		public void Show() 
		{
			Visible = true;
			// Grandchildren reappear only if this row was itself expanded, so nested collapsed
			// rows stay collapsed.
			displayChildren( mExpanded );
		}
		
		public void Hide()
		{
			Visible = false;
			// The whole subtree is hidden, but mExpanded is kept so a later Show restores it.
			displayChildren( false );
		}
		
		public void OnCollapse()
		{
			if ( Collapsed != null )
				Collapsed( this, EventArgs.Empty );
		}	
		public void OnExpand()
		{
			if ( Expanded != null )
				Expanded( this, EventArgs.Empty );
		}

		protected override Row CreateInstance()
		{
			// Cloning uses the template constructor, which starts with no parent, no children and
			// a collapsed state.
			return new TreeDataRow( this );
		}
	}
}
