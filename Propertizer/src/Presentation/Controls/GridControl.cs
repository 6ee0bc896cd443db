/*
 * A Grid that outlines its cells. With useRectangles set, each render adds a transparent stroked
 * Rectangle matching every child's row, column and spans, unless a Rectangle already sits in that
 * cell. The other path draws on the drawing context instead: horizontal lines at row offsets,
 * vertical lines at column offsets broken where a multi-column child sits, and a border around the
 * grid.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Shapes;
using ColumnSpan = System.Tuple<int, int,int>;

namespace Propertizer.Presentation.Controls {

    public class GridControl : Grid {
        public static readonly DependencyProperty GridLineBrushProperty;
        public static readonly DependencyProperty DrawAllLinesProperty;
        public static readonly DependencyProperty GridLineThicknessProperty;
        public static readonly DependencyProperty ShowCustomGridLinesProperty;
        /// <summary>
        /// Each tuple is (start column, row, column span) for a child spanning more than one
        /// column, and it is refilled by CalculateColumnSpanGeometry.
        /// </summary>
        private List<ColumnSpan> colspans = new List<ColumnSpan>();
        /// <summary>
        /// Selects the path in OnRender; while it is true, ShowCustomGridLines and DrawAllLines are
        /// not read.
        /// </summary>
        private bool useRectangles = true;

        /// <summary>
        /// Defaults are a black brush, thickness 1 and both flags false. The style key override
        /// makes WPF look up the default style by GridControl rather than Grid.
        /// </summary>
        static GridControl() {
            GridLineBrushProperty = DependencyProperty.
                Register("GridLineBrush", typeof(Brush), typeof(GridControl), new UIPropertyMetadata(Brushes.Black)); 
            DrawAllLinesProperty = DependencyProperty.
                Register("DrawAllLines", typeof(bool), typeof(GridControl), new UIPropertyMetadata(false));
            GridLineThicknessProperty = DependencyProperty.
                Register("GridLineThickness", typeof(double), typeof(GridControl), new UIPropertyMetadata(1D)); 
            ShowCustomGridLinesProperty = DependencyProperty.
                Register("ShowCustomGridLines", typeof(bool), typeof(GridControl), new UIPropertyMetadata(false));           
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GridControl), 
                new FrameworkPropertyMetadata(typeof(GridControl)));                         
        }

        public bool ShowCustomGridLines {
            get { return (bool)GetValue(ShowCustomGridLinesProperty); }
            set { SetValue(ShowCustomGridLinesProperty, value); }
        }

        public bool DrawAllLines {
            get { return (bool)GetValue(DrawAllLinesProperty); }
            set { SetValue(DrawAllLinesProperty, value); }
        }

        public Pen DrawingPen {
            // A new pen is built on every read from the current brush and thickness.
            get {return new Pen(GridLineBrush, GridLineThickness);}
        }

        public Brush GridLineBrush {
            get { return (Brush)GetValue(GridLineBrushProperty); }
            set { SetValue(GridLineBrushProperty, value); }
        }

        public double GridLineThickness {
            get { return (double)GetValue(GridLineThicknessProperty); }
            set { SetValue(GridLineThicknessProperty, value); }
        }

        protected override void OnRender(DrawingContext dc) {
            if (useRectangles) {
                DrawRectanglesInCells(dc);
                base.OnRender(dc);
                return;   
            }
            
            if (ShowCustomGridLines) {
                if (!DrawAllLines) {
                    CalculateColumnSpanGeometry(dc);
                }
                DrawTableLines(dc);                
            }
            base.OnRender(dc);
        }

        private void DrawRectanglesInCells(DrawingContext dc) {
            // Children is copied first because Rectangles are added to it inside the loop.
            FrameworkElement[] array = new FrameworkElement[this.Children.Count];
            this.Children.CopyTo(array, 0);

            foreach (var child in array) {
                // A child is skipped when any Rectangle in the snapshot shares its row and column,
                // including rectangles added on earlier renders and the child itself. This stops
                // repeated renders from adding more outlines.
                if (array.Where(x => x is Rectangle && Grid.GetRow(x) == Grid.GetRow(child)
                                && Grid.GetColumn(x) == Grid.GetColumn(child)).ToList().Count > 0)
                    continue;
                // The transparent fill keeps the child visible beneath, and the copied Visibility
                // hides the outline along with a hidden or collapsed child.
                var rect = new Rectangle {
                    Fill = Brushes.Transparent
                    ,Stroke = GridLineBrush
                    ,StrokeThickness = GridLineThickness
                    ,Visibility = child.Visibility
                };
                Grid.SetRow(rect, Grid.GetRow(child));
                Grid.SetColumn(rect, Grid.GetColumn(child));
                Grid.SetRowSpan(rect, Grid.GetRowSpan(child));
                Grid.SetColumnSpan(rect, Grid.GetColumnSpan(child));
                this.Children.Add(rect);
            }
        
        }

        private void CalculateColumnSpanGeometry(DrawingContext dc) {
            colspans.Clear();
            foreach (FrameworkElement child in Children) {
                if (Grid.GetColumnSpan(child) > 1) {
                    // For example, a child at column 1, row 2 with span 3 gives (1, 2, 3),
                    // covering columns 1 to 3.
                    colspans.Add(new System.Tuple<int,int,int>(Grid.GetColumn(child),Grid.GetRow(child), Grid.GetColumnSpan(child)));
                }
            }
        }

        protected void DrawTableLines(DrawingContext dc) {
            // Draw the horizontal gridlines
            foreach (RowDefinition row in RowDefinitions) {
                dc.DrawLine(new Pen(GridLineBrush, GridLineThickness), new Point(0, row.Offset), new Point(ActualWidth, row.Offset));
            }
            foreach (ColumnDefinition column in ColumnDefinitions) {          
                int columnNumber = ColumnDefinitions.IndexOf(column);

                // gather the colspans that begin at this column or end at this column.
                var queryResult = colspans.Where(
                    tuple => columnNumber >= tuple.Item1 && columnNumber <= tuple.Item1 + tuple.Item3 - 1
                ).ToList();
                if (queryResult.Count > 0) {                    
                    foreach (RowDefinition row in RowDefinitions) {
                        // Rows that hold one of the covering spans get no vertical line here. With
                        // (1, 2, 3), the left edges of columns 1, 2 and 3 stay blank in row 2 and
                        // are drawn in every other row.
                        var subquery = queryResult.Where(x => x.Item2 == RowDefinitions.IndexOf(row)).ToList();
                        if ( subquery.Count > 0) {
                            continue;
                        }
                        dc.DrawLine(DrawingPen,
                            new Point(column.Offset,row.Offset),
                            new Point(column.Offset,row.Offset + row.ActualHeight));
                    }
                    continue;
                }
                // A column that no span covers gets one line over the full height.
                dc.DrawLine(DrawingPen,new Point(column.Offset,0), new Point(column.Offset,ActualHeight));
            }

            // The border supplies the right and bottom edges, which no row or column offset
            // reaches.
            dc.DrawRectangle(Brushes.Transparent,DrawingPen, new Rect(0,0,ActualWidth,ActualHeight));
        }
    }
}
