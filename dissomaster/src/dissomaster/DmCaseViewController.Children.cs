/*
 * Keeps the child-related parts of the case view in step with CaseComposite. These are the
 * per-child input rows in the case data grid, the kids tree of guideline and hardship children,
 * and the settings panel for the selected child. updateChildrenRows drives the sync: it grows or
 * shrinks each per-child row group to the child count, retags every row by position, sorts the
 * grid, refills the custodian combo and then calls updateKidsList, which rebuilds the tree,
 * restores the selection by child Id and fills the panel through populateSelectedKidFields. The
 * same partial also handles the filing-status cell events, grid column sizing, the parties form
 * and the tactics panel visibility. Bulk updates are wrapped in
 * SuspendChangeEvents/ResumeChangeEvents.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LitJson;
using west;
using west.forms;
using west.support;
using west.support.timeshare;
using west.tax;
using west.util;
using Xceed.Grid;
using Math = System.Math;

namespace dissomaster
{
	public partial class DmCaseViewController: DmControllerBase
	{
		/// <summary>
		/// Syncs the time-with-NCP rows and the three per-child expense row groups with the current
		/// children, then refreshes the custodian combo and the kids tree, all while change events
		/// are suspended.
		/// </summary>
		protected void updateChildrenRows() {
			SuspendChangeEvents();

			// The escaped \% is a literal percent sign, so the value is shown as stored: 35.5
			// displays as "35.5%", not "3,550%". The edit format drops the sign.
			RowCreationInfo timeInfo = new RowCreationInfo(typeof (double), RowCreationInfo.AllowableValues.PositiveNumeric);
			timeInfo.FormatSpecifier = "#,0.##\\%";
			timeInfo.EditFormatSpecifier = "#,0.##";
			timeInfo.Context = RowCreationInfo.IdContext.Case;
			Dictionary<string, ChildComposite>.ValueCollection children = CaseComposite.Children.Values;

			//Update the number of rows.
			while (mNcpRow.Children.Count < children.Count) {
				// New rows get placeholder text and only make up the count; the loop below gives
				// every row its real tag and label.
				addInputRow("Temp", "Temp", timeInfo, "TOC__time_with_NCP", mNcpRow);
			}
			while (mNcpRow.Children.Count > children.Count) {
				// Rows are removed from the front. Which rows go does not matter, because every
				// remaining row is retagged by index afterwards. The row is detached from its tree
				// parent and also removed itself.
				TreeDataRow row = mNcpRow.Children[0];
				mNcpRow.RemoveChild(row);
				row.Remove();
			}
			//update the target row text.
			int i = 0;
			// Rows are paired with children by the enumeration order of the dictionary values. For
			// example, with 3 children and 5 rows, two rows are removed first and then rows 0, 1
			// and 2 are retagged for the three children.
			foreach (west.util.ChildComposite c in children) {
				//Set visibility of custodian cells
				if (c.Custodian == "p1") {
					// timeInfo is one shared object that is changed on each pass before it is
					// handed to updateInputRowTags. For a child whose custodian is "p1", partner
					// cell 0 is hidden and cell 1 is shown; for any other custodian it is the
					// reverse.
					timeInfo.PartnerCellVisible[0] = false;
					timeInfo.PartnerCellVisible[1] = true;
				} else {
					timeInfo.PartnerCellVisible[0] = true;
					timeInfo.PartnerCellVisible[1] = false;
				}

				TreeDataRow row = mNcpRow.Children[i];
				// The tag binds the row to the child's TimeWithNcp by Id. The two-space indent
				// nests the child's name under the parent row.
				updateInputRowTags(row,
								   String.Format("Kids[{0}]:TimeWithNcp", c.Id),
								   String.Format("  {0}", c.Name),
								   timeInfo);
				i++;
			}

			// The same count-and-retag scheme is used for each expense group. Only the target
			// property differs, and all three groups share one help id.
			updateChildrenRows(mCcAddonsRow, "ChildCareExpenses", "TOC_Child_support_add");
			updateChildrenRows(mTravelAddonsRow, "TravelExpenses", "TOC_Child_support_add");
			updateChildrenRows(mUninsHealthAddonsRow, "UninsHealthExpenses", "TOC_Child_support_add");

			sortCaseDataGrid();

			//Kids list
			ComboBox c1 = mCaseView.CmbKidCustodian;
			// Items are added as p1 then p2, which is the order convertParentToIndex relies on (0
			// and 1).
			c1.Items.Clear();
			c1.Items.Add(CaseComposite.p1.NameOrRole);
			c1.Items.Add(CaseComposite.p2.NameOrRole);

			updateKidsList();

			ResumeChangeEvents();
		}

		/// <summary>
		/// Makes parentRow hold one input row per child, tagged
		/// "PerChildExpenses:Item[id]:property" and labelled with a four-space indent. A fresh
		/// RowCreationInfo with default formats is used, so partner cell visibility is not set per
		/// child here.
		/// </summary>
		private void
			updateChildrenRows(TreeDataRow parentRow, string expenseProperty, string helpId) {

			RowCreationInfo expenseInfo =
				new RowCreationInfo(typeof (double), RowCreationInfo.AllowableValues.PositiveNumeric);

			Dictionary<string, ChildComposite>.ValueCollection children = CaseComposite.Children.Values;
			while (parentRow.Children.Count < children.Count) {
				addInputRow("Temp", "Temp", expenseInfo, helpId, parentRow);
			}
			while (parentRow.Children.Count > children.Count) {
				TreeDataRow row = parentRow.Children[0];
				parentRow.RemoveChild(row);
				row.Remove();
			}
			//update the target row text.
			int i = 0;
			foreach (west.util.ChildComposite c in children) {
				TreeDataRow row = parentRow.Children[i];
				updateInputRowTags(row,
								   String.Format("PerChildExpenses:Item[{0}]:{1}", c.Id, expenseProperty),
								   String.Format("    {0}", c.Name),
								   expenseInfo);
				i++;
			}
		}

		/// <summary>
		/// Rebuilds the kids tree from the case's children and each partner's hardship children,
		/// keeps the previously selected child selected when it still exists, and fills the
		/// settings panel.
		/// </summary>
		private void updateKidsList() {
			Dictionary<string, ChildComposite>.ValueCollection childrenCollection = CaseComposite.Children.Values;
			TreeView kidsList = mCaseView.TreKidsList;

			// The selected child is captured before any node is retagged. Selection therefore
			// follows the child's Id even if its position in the tree shifts.
			ChildComposite keepSelected = null;
			TreeNode selected = kidsList.SelectedNode;
			if (selected != null) {
				if (selected.Tag != null) {
					if (selected.Tag is ChildComposite) {
						keepSelected = selected.Tag as ChildComposite;
					}
				}
			}

			TreeNodeCollection rootNodes = kidsList.Nodes;
			//create root nodes
			if (rootNodes.Count == 0) {
				String clickToAddText = "[click to add child]";
				Color clickToAddForeColor = Color.Gray;
				mInKids = rootNodes.Add("This Relationship");
				mInKidAdd = mInKids.Nodes.Add(clickToAddText);
				mInKidAdd.ForeColor = clickToAddForeColor;
				mInKids.Expand();
				mP1HsKids = rootNodes.Add(String.Format("{0} Hardship Children", CaseComposite.p1.NameOrRole));
				mP1HsKidAdd = mP1HsKids.Nodes.Add(clickToAddText);
				mP1HsKidAdd.ForeColor = clickToAddForeColor;
				mP1HsKids.Expand();
				mP2HsKids = rootNodes.Add(String.Format("{0} Hardship Children", CaseComposite.p2.NameOrRole));
				mP2HsKidAdd = mP2HsKids.Nodes.Add(clickToAddText);
				mP2HsKidAdd.ForeColor = clickToAddForeColor;
				mP2HsKids.Expand();
			}

			// Count - 1 skips the add node. Placeholders are inserted at index 0 so the add node
			// stays last: with 2 children and only [add], this gives [temp, temp, add].
			while (mInKids.Nodes.Count - 1 < childrenCollection.Count) {
				mInKids.Nodes.Insert(0, "temp");
			}

			while (mInKids.Nodes.Count - 1 > childrenCollection.Count) {
				mInKids.Nodes.RemoveAt(0);
			}

			int i = 0;
			foreach (ChildComposite kid in childrenCollection) {
				TreeNode kidNode = mInKids.Nodes[i];
				kidNode.Tag = kid;
				kidNode.Text = kid.Name;

				// Setting SelectedNode here raises the tree's select events before the panel
				// refresh below.
				if (keepSelected != null && kid.Id == keepSelected.Id)
					kidsList.SelectedNode = kidNode;
				i++;
			}
			updateKidsNodes(CaseComposite.p1, mP1HsKids, keepSelected);
			updateKidsNodes(CaseComposite.p2, mP2HsKids, keepSelected);

			// A child node is selected, so the panel shows that child.
			if (kidsList.SelectedNode != null && kidsList.SelectedNode.Tag is ChildComposite) {
				populateSelectedKidFields(kidsList.SelectedNode.Tag as ChildComposite);
			} else {
				//No selected node or the selected node wasn't one of the kids.  Select the first child we can find.
				foreach (TreeNode n in kidsList.Nodes) {
					if (n.Tag is ChildComposite) {
						kidsList.SelectedNode = n;
						break;
					}
				}
				// With no child node selected, passing null hides the settings and shows the "no
				// child selected" label.
				if (kidsList.SelectedNode == null) {
					//No children were selected.
					populateSelectedKidFields(null);
				} 
			}
		}

		/// <summary>
		/// Applies the same placeholder-then-retag scheme to one partner's hardship children. The
		/// group header text is refreshed because the partner's name or role may have changed since
		/// the roots were built.
		/// </summary>
		private void updateKidsNodes(PartnerComposite p, TreeNode pNode, ChildComposite selectedKid) {
			pNode.Text = String.Format("{0} Hardship Children", p.NameOrRole);
			List<ChildComposite> kids = p.HardshipChildren;
			while (kids.Count > pNode.Nodes.Count - 1) {
				pNode.Nodes.Insert(0, "temp");
			}
			while (pNode.Nodes.Count - 1 > kids.Count) {
				pNode.Nodes.RemoveAt(0);
			}

			int i = 0;
			foreach (ChildComposite c in kids) {
				TreeNode kidNode = pNode.Nodes[i];
				kidNode.Tag = c;
				kidNode.Text = c.Name;

				if (selectedKid != null && c.Id == selectedKid.Id)
					mCaseView.TreKidsList.SelectedNode = kidNode;
				i++;
			}
			pNode.Expand();
		}
		/// <summary>
		/// Root and add nodes carry no ChildComposite tag, so selecting them passes null and hides
		/// the settings panel.
		/// </summary>
		private void TreKidsList_AfterSelect(object sender, TreeViewEventArgs e) {
			populateSelectedKidFields(e.Node.Tag as ChildComposite);

		}
		/// <summary>
		/// The add nodes can never become the selected node, so the panel never tries to show one.
		/// </summary>
		private void TreKidsList_BeforeSelect(object sender, TreeViewCancelEventArgs e) {
			if (e.Node == mInKidAdd || e.Node == mP1HsKidAdd || e.Node == mP2HsKidAdd) {
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Copies the child's values into the settings controls and stores the child in each
		/// control's Tag, so code reading a control later can find which child it edits. Events are
		/// suspended so these writes are not picked up as edits.
		/// </summary>
		private void populateSelectedKidFields(ChildComposite kid) {
            SuspendChangeEvents();
			if (kid != null) {
				mCaseView.TlpKidSettings.Visible = true;
				mCaseView.LblNoChildSelected.Visible = false;

				//Settings
				mCaseView.TxtKidName.Text = kid.Name;
				mCaseView.TxtKidName.Tag = kid;

				mCaseView.DtpKidDob.Value = kid.RawDateOfBirth;
				mCaseView.DtpKidDob.Tag = kid;
				mCaseView.LblKidAge.Text = String.Format("{0} years old", kid.Age);

				// Index 0 is a placeholder meaning no schedule. The child's schedule replaces it
				// only when one is set, and it must match one of the items just added.
				mCaseView.CmbTsSchedules.Items.Clear();
				mCaseView.CmbTsSchedules.Items.Add("<no schedule>");
				mCaseView.CmbTsSchedules.SelectedIndex = 0;
				foreach (TimeshareSchedule sched in CaseComposite.TimeshareSchedules.Values) {
					mCaseView.CmbTsSchedules.Items.Add(sched);
				}
				if (kid.TimeshareSchedule != null) {
					mCaseView.CmbTsSchedules.SelectedItem = kid.TimeshareSchedule;
				}
				mCaseView.CmbTsSchedules.Tag = kid;

				
				// TimeWithNcp is already a percentage, so the percent sign is literal text: 35
				// shows as "(35%)".
				mCaseView.LblTsSchedNcpTime.Text = String.Format("({0:#0.##}%)", kid.TimeWithNcp);

				// Each mode shows only its own input panel. Any mode other than User or
				// SantaClaraOption is treated as schedule mode.
				if (kid.TimeWithNcpMode == TimeWithNcpMode.User) {
					mCaseView.RadTsFixedPct.Checked = true;
					mCaseView.FlpTsFixed.Visible = true;
					mCaseView.FlpTsSched.Visible = false;
					mCaseView.LnkSelectScOption.Visible = false;
				} else if (kid.TimeWithNcpMode == TimeWithNcpMode.SantaClaraOption) {
					mCaseView.RadTsSantaClaraOption.Checked = true;
					mCaseView.FlpTsFixed.Visible = false;
					mCaseView.FlpTsSched.Visible = false;
					mCaseView.LnkSelectScOption.Visible = true;
				} else {
					mCaseView.RadTsSchedule.Checked = true;
					mCaseView.FlpTsFixed.Visible = false;
					mCaseView.FlpTsSched.Visible = true;
					mCaseView.LnkSelectScOption.Visible = false;
				}
				mCaseView.RadTsFixedPct.Tag = kid;
				mCaseView.RadTsSchedule.Tag = kid;
				mCaseView.RadTsSantaClaraOption.Tag = kid;

				mCaseView.LnkSelectScOption.Tag = kid;
				// The % in "#0.##%" is unescaped, so the timeshare value is multiplied by 100: 0.2
				// displays as "20%".
				mCaseView.LnkSelectScOption.Text = String.Format(@"Santa Clara Option {0} ({1:#0.##%})",
				                                                 kid.NcpSantaClaraOption,
				                                                 Timeshare.GetSantaClaraTimeshare(kid.NcpSantaClaraOption));

				mCaseView.NumKidTsPct.Value = kid.TimeWithNcp;
				mCaseView.NumKidTsPct.Tag = kid;

				// The value is rounded to 2 decimals before it goes into the numeric control.
				mCaseView.NumTsUnits.Value = Math.Round(kid.DaysPerCurrentTimeUnit, 2);
				mCaseView.NumTsUnits.Tag = kid;

				// FindStringExact returns -1 when the unit text matches no item, which leaves the
				// combo with no selection.
				mCaseView.CmbNcpTimeUnit.SelectedIndex = mCaseView.CmbNcpTimeUnit.FindStringExact(kid.NcpPeriodUnitStr);
				mCaseView.CmbNcpTimeUnit.Tag = kid;

				// The three credit combos share one item order: Qualify, Auto, Exclude.
				mCaseView.CmbKidCtc.SelectedIndex = convertCreditQualModeToIndex(kid.EnableChildTaxCredit);
				mCaseView.CmbKidCtc.Tag = kid;

				mCaseView.CmbKidCcc.SelectedIndex = convertCreditQualModeToIndex(kid.EnableChildCareCredit);
				mCaseView.CmbKidCcc.Tag = kid;

				mCaseView.CmbKidEic.SelectedIndex = convertCreditQualModeToIndex(kid.EnableEarnedIncomeCredit);
				mCaseView.CmbKidEic.Tag = kid;

				mCaseView.LnkReleaseDependent.Text = kid.User8332Release ? "Yes" : "No";
				mCaseView.LnkReleaseDependent.Tag = kid;

				// Guideline children get the custodian setting. Hardship children get the
				// exemption, factor and child care settings instead.
				if (CaseComposite.IsGuidelineChild(kid)) {
					mCaseView.GrpGdlCustodianSettings.Visible = true;
					mCaseView.GrpGdlHsCustodianSettings.Visible = false;

					mCaseView.CmbKidCustodian.SelectedIndex = convertParentToIndex(kid.RawCustodian);
					mCaseView.CmbKidCustodian.Tag = kid;

					mCaseView.LblReleaseDependentExemptions.Text =
						"Release dependent exemption (IRS Form 8332) for guideline to NCP when exemptions are " +
							"being automatically calculated by DissoMaster.";
				} else {
					mCaseView.GrpGdlCustodianSettings.Visible = false;
					mCaseView.GrpGdlHsCustodianSettings.Visible = true;

					mCaseView.ChkHsKidDependentExemption.Checked = kid.HardshipExemption;
					mCaseView.ChkHsKidDependentExemption.Tag = kid;

					// The factor is not overwritten while the user is typing in it.
					if (!mCaseView.NumHsKidFactor.TextBoxArea.Focused)
						mCaseView.NumHsKidFactor.Value = kid.HsValue;
					mCaseView.NumHsKidFactor.Tag = kid;

					mCaseView.NumHsKidChildCare.Value = kid.HsChildCareExpenses;
					mCaseView.NumHsKidChildCare.Tag = kid;
					mCaseView.LblKidCcPeriod.Text = CaseComposite.TargetPeriod.ToString().ToLower();

					mCaseView.LblReleaseDependentExemptions.Text =
						"Release dependent exemption (IRS Form 8332) for guideline when exemptions are " +
							"being automatically calculated by DissoMaster.";
				}

				mCaseView.BtnRemoveChild.Text = String.Format("Remove {0}", kid.Name);
				mCaseView.BtnRemoveChild.Tag = kid;
			} else {
				mCaseView.TlpKidSettings.Visible = false;
				mCaseView.LblNoChildSelected.Visible = true;
			}
            ResumeChangeEvents();
		}

		/// <summary>
		/// This is the inverse of convertParentToIndex. Any index other than 0 or 1, including -1,
		/// gives null.
		/// </summary>
		private PartnerComposite convertIndexToParent(int i) {
			if (i == 0) {
				return CaseComposite.p1;
			} else if (i == 1) {
				return CaseComposite.p2;
			}
			return null;
		}
		/// <summary>
		/// Matching is by Id rather than by reference. A partner matching neither gives -1, which
		/// clears a combo selection.
		/// </summary>
		private int convertParentToIndex(Partner p) {
			if (p.Id == CaseComposite.p1.Id) {
				return 0;
			} else if (p.Id == CaseComposite.p2.Id) {
				return 1;
			} else {
				return -1;
			}
		}

		/// <summary>
		/// Any mode other than Qualify or Exclude maps to the middle item, 1.
		/// </summary>
		private int convertCreditQualModeToIndex(CreditQualificationMode cqm) {
			switch (cqm) {
				case CreditQualificationMode.Qualify:
					return 0;
				case CreditQualificationMode.Exclude:
					return 2;
				default:
					return 1;
			}
		}

		/// <summary>
		/// Any index other than 0 or 2, including -1 for no selection, maps back to Auto.
		/// </summary>
		private CreditQualificationMode convertIndexToCreditQualMode(int index) {
			switch (index) {
				case 0:
					return CreditQualificationMode.Qualify;
				case 2:
					return CreditQualificationMode.Exclude;
				default:
					return CreditQualificationMode.Auto;
			}
		}

		/// <summary>
		/// Opens the federal filing-status dialog when the clicked cell belongs to
		/// mFilingStatusRow, and the state dialog otherwise. Nothing happens in report-view-only
		/// mode. The dialog is modal, so it is disposed only after it closes.
		/// </summary>
		private void fscell_Click(object sender, EventArgs e) {
			if (DmApp.Global.InReportViewOnlyMode)
				return;

			Form dialog = null;
			if (((DataCell) sender).ParentRow == mFilingStatusRow) {
				dialog = new FedFilingStatusSelect(this);
			}
			else {
				dialog = new StateFilingStatusSelect(this);
			}
			dialog.ShowDialog(mMainForm);
			dialog.Dispose();
		}

		/// <summary>
		/// The underline is removed only in CleanUi mode, but the cursor is always reset.
		/// </summary>
		private void fscell_MouseLeave(object sender, EventArgs e) {
			Cell c = sender as Cell;
			if (DmApp.Global.CleanUi) {
				c.Font = new Font(c.Font, c.Font.Style & ~FontStyle.Underline);
			}
			mMainForm.Cursor = Cursors.Arrow;
		}

		private void fscell_MouseEnter(object sender, EventArgs e) {
			Cell c = sender as Cell;
			if (DmApp.Global.CleanUi) {
				c.Font = new Font(c.Font, c.Font.Style | FontStyle.Underline);
			}
			mMainForm.Cursor = Cursors.Hand;
		}

		/// <summary>
		/// Works in two passes. The first finds the widest fitted p1 and p2 widths across all tax
		/// settings grids, and the second applies those as minimums, so the partner columns line
		/// up. For example, if p1 fits 80 in one grid and 95 in another, both grids get 95.
		/// </summary>
		private void ResizeTaxSettingsGridColumns() {
			var colSizes = new Dictionary<string, int>();
			foreach (GridControl grid in TaxSettingsGridControls) {
				if (grid.Columns.Count > 0) {
					foreach (var cname in new[] { "p1", "p2" }) {
						int width = grid.Columns[cname].GetFittedWidth();
						if (colSizes.ContainsKey(cname)) {
							colSizes[cname] = Math.Max(colSizes[cname], width);
						}
						else {
							colSizes[cname] = width;
						}
					}
				}
			}

			foreach (GridControl grid in TaxSettingsGridControls) {
				if (grid.Columns.Count > 0) {
					ResizeTaxSettingsGridColumns(grid, colSizes);
				}
			}
			
		}

		/// <summary>
		/// Sizes every visible column except the first one to its fitted width, raised to any given
		/// minimum for its field name. The first visible column then takes the remaining width, and
		/// the grid height is fitted to its rows. Returns the widths that were applied, by field
		/// name.
		/// </summary>
		private Dictionary<string, int> ResizeTaxSettingsGridColumns(GridControl g, Dictionary<string, int> pMinPartnerColWidths) {
			var ret = new Dictionary<string, int>();
			if (g.Columns.DisplayableColumnCount > 0) {
				//#0 is the description column
				int clientWidth = g.DisplayRectangle.Width;
				int col = 0;
				Column c = g.Columns.GetColumnAtVisibleIndex(col);
				foreach (Column col2 in g.Columns) {
		            if ((col2.Visible) && (col2 != c)) {
						int width = col2.GetFittedWidth();
		                if (pMinPartnerColWidths != null && pMinPartnerColWidths.ContainsKey(col2.FieldName)) {
							width = Math.Max(pMinPartnerColWidths[col2.FieldName], width);
						}
						col2.Width = ret[col2.FieldName] = width;
		                clientWidth -= width;
		            }
		        }
		        // Each group's side margin takes horizontal space too.
		        foreach (Group tg in g.GroupTemplates) {
		            //splitter
		            clientWidth -= tg.SideMargin.Width;
		        }
				// If the fitted columns already fill the width, the description column keeps its
				// current width.
				if (clientWidth > 0) {
					c.Width = clientWidth;
				}
			}

			// The height becomes the sum of the visible rows, so the grid fits its rows exactly.
			g.ClientSize = new Size(g.ClientSize.Width, getTotalRowHeight(g));
			return ret;
		}

		/// <summary>
		/// Uses the same sizing as the tax settings grids but with no shared minimums, and repaints
		/// afterwards.
		/// </summary>
		private void ResizeCaseSettingsGrid(GridControl g) {
			if (g.Columns.DisplayableColumnCount > 0) {
				//#0 is the description column
				int clientWidth = g.DisplayRectangle.Width;
				int col = 0;
				Column c = g.Columns.GetColumnAtVisibleIndex(col);
				g.Columns[1].Width = g.Columns[1].GetFittedWidth();
				foreach (Column col2 in g.Columns) {
		            if ((col2.Visible) && (col2 != c)) {
		                col2.Width = col2.GetFittedWidth();
		                clientWidth -= col2.Width;
		            }
		        }
				foreach (Group tg in g.GroupTemplates) {
		            //splitter
		            clientWidth -= tg.SideMargin.Width;
		        }
				if (clientWidth > 0) {
					c.Width = clientWidth;
				}
			}
			g.ClientSize = new Size(g.ClientSize.Width, getTotalRowHeight(g));
			g.Refresh();
		}

		/// <summary>
		/// Adds up the heights of the visible header, data and footer rows; hidden rows count for
		/// nothing.
		/// </summary>
		private int getTotalRowHeight(GridControl g) {
			int height = 0;
			foreach (Row r in g.FixedHeaderRows) {
				if (r.Visible) {
					height += r.Height;
				}
			}
			foreach (Row r in g.DataRows) {
				if (r.Visible) {
					height += r.Height;
				}
			}
			foreach (Row r in g.FixedFooterRows) {
				if (r.Visible) {
					height += r.Height;
				}
			}
			return height;
		}

		private void ResizeCaseDataGridColumns() {
			ResizeDataGrid(CaseDataGrid);
		}

		/// <summary>
		/// The column at visible index 2 takes the space left after the other visible columns are
		/// fitted and the group margins are subtracted.
		/// </summary>
		private void ResizeDataGrid(GridControl c) {
			if (c.Columns.DisplayableColumnCount > 0) {
				//#2 is always the value column
				int clientWidth = c.DisplayRectangle.Width;
				int col = 2;
				Column expandCol = c.Columns.GetColumnAtVisibleIndex(col);
				foreach (Column col2 in c.Columns) {
		            if ((col2.Visible) && (col2 != expandCol)) {
		                col2.Width = col2.GetFittedWidth();
		                clientWidth -= col2.Width;
		            }
		        }
				foreach (Group tg in c.GroupTemplates) {
		            //splitter
		            clientWidth -= tg.SideMargin.Width;
		        }
				if (clientWidth > 0) {
					expandCol.Width = clientWidth;
				}
			}
		}

		/// <summary>
		/// Columns 1 and 2 split the space left after the margins and column 0 equally, less 4. For
		/// example, width 500 with 20 of margins and column 0 at 200 leaves 280, so each column
		/// gets (280 - 4) / 2 = 138 by integer division.
		/// </summary>
		private void ResizeResultsGridColumns(GridControl grid) {
			if (grid.Columns.DisplayableColumnCount > 0) {
				//#0 is the description column
				int clientWidth = grid.DisplayRectangle.Width;
				foreach (Group tg in grid.GroupTemplates) {
		            //splitter
		            clientWidth -= tg.SideMargin.Width;
		        }
				clientWidth -= grid.Columns[0].Width;

				for (int col = 1; col <= 2; col++) {
					grid.Columns[col].Width = (clientWidth - 4) / 2;
				}
			}
		}

		/// <summary>
		/// Copies the attorney, court and partner data into the parties form. If a
		/// NullReferenceException occurs, it is logged and the fields after that point keep their
		/// old text. The finally block always resumes events and layout.
		/// </summary>
		protected void updatePartiesData() {
			SuspendChangeEvents();
			try {
				SupportCaseComposite caseComposite = CaseComposite;
				mCaseView.TlpParties.SuspendLayout();

				// ------------------ Update  attorney fields ----------------

				Attorney attorney = caseComposite.Attorney;
				// The enum value is used directly as the item index, so the combo's items must
				// follow the enum order.
				mCaseView.CmbLegalRepType.SelectedIndex = (int) caseComposite.LegalRepresentationType;
				mCaseView.TxtAttyName.Text = attorney.Name;
				mCaseView.TxtAttyBarNo.Text = attorney.BarNumber;
				mCaseView.TxtAttyFirmName.Text = attorney.Agency;
				mCaseView.TxtAttyStreetAddress.Text = attorney.Address.Street;
				mCaseView.CmbAttyAddressCity.Text = attorney.Address.City;
				mCaseView.CmbAttyAddressState.Text = attorney.Address.State;
				mCaseView.TxtAttyAddressZip.Text = attorney.Address.Zip;
				mCaseView.TxtAttyPhone.Text = attorney.Phone;
				mCaseView.LnkAttorneyFor.Text = caseComposite.PrimaryClient.NameOrRole;

				// ------------------ Update court fields ----------------

				mCaseView.TxtCaseNumber.Text = caseComposite.CaseNumber;
				mCaseView.TxtCourtName.Text = caseComposite.CourtInfo.AgencyName;
				mCaseView.TxtCourtBranch.Text = caseComposite.CourtInfo.AgencyBranch;
				mCaseView.TxtCourtStreetAddress.Text = caseComposite.CourtInfo.Address.Street;
				mCaseView.CmbCourtAddressCity.Text = caseComposite.CourtInfo.Address.City;
				mCaseView.CmbCourtAddressState.Text = caseComposite.CourtInfo.Address.State;
				mCaseView.TxtCourtAddressZip.Text = caseComposite.CourtInfo.Address.Zip;
				mCaseView.CmbCourtCounty.Text = caseComposite.CourtInfo.County;
				mCaseView.TxtCourtMailStreetAddress.Text = caseComposite.CourtInfo.MailingAddress.Street;
				mCaseView.CmbCourtMailAddressCity.Text = caseComposite.CourtInfo.MailingAddress.City;
				mCaseView.CmbCourtMailAddressState.Text = caseComposite.CourtInfo.MailingAddress.State;
				mCaseView.TxtCourtMailAddressZip.Text = caseComposite.CourtInfo.MailingAddress.Zip;

				// ------------------ Update P1 fields ----------------

				mCaseView.TxtP1Name.Text = caseComposite.p1.Name;
				mCaseView.LnkP1PetitionerOrRespondent.Text = caseComposite.p1.Role.ToString();

				// ------------------ Update P2 fields ----------------

				mCaseView.TxtP2Name.Text = caseComposite.p2.Name;
				mCaseView.LnkP2PetitionerOrRespondent.Text = caseComposite.p2.Role.ToString();

				// ------------------ Update the P1 and P2 information title bar ------------------ 
                mCaseView.PartiesP1Heading.Text = String.Format("{0} Information", caseComposite.p1.NameOrRole);
                mCaseView.PartiesP2Heading.Text = String.Format("{0} Information", caseComposite.p2.NameOrRole);
			} catch (NullReferenceException e) {
				mLogger.ErrorException("Exception while loading parties data", e);
			} finally {
				ResumeChangeEvents();
				mCaseView.TlpParties.ResumeLayout();
			}
		}

		/// <summary>
		/// Shows only the given panel among the tactic detail panels; a panel not in the list, or
		/// null, hides all of them.
		/// </summary>
		protected void updateTacticsDetailsView(Panel toShow) {
			Panel[] panels = new Panel[] { mCaseView.TlpT1Details, mCaseView.FlpT2Details, mCaseView.FlpT3Details, mCaseView.FlpT4Details, mCaseView.FlpT5Details, mCaseView.FlpT6Details, mCaseView.FlpT7Details };
			foreach (Panel p in panels) {
				p.Visible = (p == toShow);
			}
		}

		protected void updateSubtacticsDetailsView(Panel toShow) {
			Panel[] panels = new Panel[]{mCaseView.FlpStCDetails, mCaseView.FlpStDDetails, mCaseView.FlpStEDetails}; 
			foreach (Panel p in panels) {
				p.Visible = (p == toShow);
			}
		}

		/// <summary>
		/// The setter shows or hides the header and the table together, while the getter reads only
		/// the table.
		/// </summary>
		protected bool SubtacticsVisible {
			set {
				mCaseView.LblSubtacticsHeader.Visible = value;
				mCaseView.TlpSubtactics.Visible = value;
			}
			get { return mCaseView.TlpSubtactics.Visible; }
		}
	}
}
