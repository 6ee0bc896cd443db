/*
 * Supplies the first-column cell of a tree row. It has fixed borders, and it reports whether the
 * mouse is over it so the row can choose a hot or inactive expander image.
 */
using System.Windows.Forms;
using Xceed.Grid;
using Xceed.Editors;
using Xceed.Grid.Viewers;

namespace dissomaster
{
	/// <summary>
	/// This cell contains a tree structure
	/// </summary>
	public class TreeDataCell : DataCell
	{
		protected TreeDataCell( TreeDataCell template ) : base( template )
		{
		}

		public TreeDataCell( Column parentColumn ) : base( parentColumn )
		{

		}

		protected override Cell CreateInstance()
		{
			// Cloning goes through the copy constructor, so copies of a template stay
			// TreeDataCell.
			return new TreeDataCell( this );
		}

		public override Borders Borders
		{
			get
			{
				return new Borders( 0, 1, 0, 1 );
			}
		}

		public bool IsHot
		{
			get
			{
				return IsMouseOver;
			}
		}
	}
}
