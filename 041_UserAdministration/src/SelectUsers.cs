/*
 * Shows users in a grid with one row each and turns grid events into user-level events. Initialize
 * copies the list, fills the rows and restores the earlier selection by user id, while _isFilling
 * suppresses selection and value-change handling during row writes. Only the role column can be
 * edited: a committed role change is sent through UserChanged as a clone with the new role, and if
 * a handler cancels it, the row is refilled from the unchanged user. Row selection, double-clicks
 * and the Delete key are passed on as SelectionChanging/SelectionChanged, SelectionDoubleClicked
 * and DeleteRequested.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.UserAdministration;

namespace Jalvirio.Fdm.Plugin.UserAdministration
{
    /// <summary>
    /// The grid of the users in the user administration: id, name, role (editable), last access, deactivated.
    /// </summary>
    public class SelectUsers : UserControl
    {
        /// <summary>
        /// Matches the position of the AccessRole column from the order in which columns are added;
        /// FillRow also uses the fixed indexes 0, 1, 3 and 4, so the column order must stay the
        /// same.
        /// </summary>
        private const int RoleColumn = 2;
        private readonly DataGridView _grid = new DataGridView();
        /// <summary>
        /// A row index is always the index into this list, which is why the columns cannot be
        /// sorted.
        /// </summary>
        private IList<IUser> _users = new List<IUser>();
        /// <summary>
        /// The user last reported through SelectionChanged, or null when no row is selected.
        /// </summary>
        private IUser _currentUser;
        private bool _isFilling;

        public event EventHandler<UserEventArgs> SelectionDoubleClicked;
        public event EventHandler<UserEventArgs> SelectionChanged;
        public event EventHandler<EventArgs> SelectionChanging;
        public event EventHandler<CancelableUserEventArgs> UserChanged;
        public event EventHandler<EventArgs> DeleteRequested;

        public SelectUsers()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.RowHeadersVisible = false;
            _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _grid.MultiSelect = true;
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _grid.Columns.Add("UserId", Resources.Str_UserId);
            _grid.Columns.Add("RealName", Resources.Str_Name);
            // Each item is a RoleItem, so a cell's value is the UserRoleType and its display is
            // the translated name, and FillRow can store the enum directly.
            var roleColumn = new DataGridViewComboBoxColumn { Name = "AccessRole", HeaderText = Resources.Str_Role, DisplayMember = "Text", ValueMember = "Role" };
            foreach (UserRoleType role in Enum.GetValues(typeof(UserRoleType)))
            {
                roleColumn.Items.Add(new RoleItem(role));
            }
            _grid.Columns.Add(roleColumn);
            _grid.Columns.Add("LastAccess", Resources.Str_LastAccess);
            _grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Disabled", HeaderText = Resources.Str_AccountDisabled });
            foreach (DataGridViewColumn column in _grid.Columns)
            {
                // Sorting is turned off so that row order always matches _users.
                column.ReadOnly = column.Index != RoleColumn;
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            _grid.SelectionChanged += OnGridSelectionChanged;
            _grid.CellDoubleClick += OnGridCellDoubleClick;
            _grid.CellValueChanged += OnGridCellValueChanged;
            // Commits the combo choice as soon as the cell becomes dirty, so CellValueChanged
            // fires on selection instead of when the cell loses focus.
            _grid.CurrentCellDirtyStateChanged += (sender, e) => _grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            _grid.KeyDown += OnGridKeyDown;
            Controls.Add(_grid);
        }

        public int UserCount
        {
            get { return _users.Count; }
        }

        public int SelectedRow
        {
            get { return _grid.CurrentRow == null ? -1 : _grid.CurrentRow.Index; }
            set { SelectRow(value); }
        }

        public IUser SelectedUser
        {
            get { return _currentUser; }
            // Matches by UserId, so a clone still selects its row; an unknown id gives
            // IndexOf(null), which is -1 and clears the selection.
            set { SelectRow(value == null ? -1 : _users.IndexOf(_users.FirstOrDefault(u => u.UserId == value.UserId))); }
        }

        public IList<IUser> SelectedUsers
        {
            get { return _grid.SelectedRows.Cast<DataGridViewRow>().Select(r => _users[r.Index]).ToList(); }
        }

        public void Initialize(IList<IUser> users)
        {
            // The id is taken before the list is replaced, so the selection can be restored on new
            // instances.
            string selectedUserId = _currentUser == null ? null : _currentUser.UserId;
            _isFilling = true;
            _users = users.ToList();
            _grid.Rows.Clear();
            foreach (IUser user in _users)
            {
                _grid.Rows.Add();
            }

            for (int index = 0; index < _users.Count; index++)
            {
                FillRow(index);
            }

            _grid.ClearSelection();
            _isFilling = false;
            // Reset to null so that the SelectedUser assignment below sees a change and raises the
            // events; if the earlier user is gone, it stays null without any event.
            _currentUser = null;
            IUser selectedUser = _users.FirstOrDefault(u => u.UserId == selectedUserId);
            if (selectedUser != null)
            {
                SelectedUser = selectedUser;
            }
        }

        public void UpdateSelectedRow()
        {
            if (_currentUser != null)
            {
                _isFilling = true;
                FillRow(_users.IndexOf(_currentUser));
                _isFilling = false;
            }
        }

        private void FillRow(int index)
        {
            IUser user = _users[index];
            DataGridViewRow row = _grid.Rows[index];
            row.Cells[0].Value = user.UserId;
            row.Cells[1].Value = user.RealName;
            row.Cells[RoleColumn].Value = user.AccessRole;
            // DateTime.MinValue is shown as an empty cell.
            row.Cells[3].Value = user.LoginTimeStamp == DateTime.MinValue ? string.Empty : user.LoginTimeStamp.ToString(CultureInfo.CurrentCulture);
            // Inverted because the column shows the account as disabled.
            row.Cells[4].Value = !user.Enabled;
        }

        private void SelectRow(int index)
        {
            _grid.ClearSelection();
            if (index >= 0 && index < _users.Count)
            {
                // Setting CurrentCell and Selected triggers the grid's SelectionChanged, which
                // updates _currentUser.
                _grid.CurrentCell = _grid.Rows[index].Cells[0];
                _grid.Rows[index].Selected = true;
            }
            else
            {
                // Calls the handler directly for an out-of-range index, so _currentUser becomes
                // null; the reference check prevents a duplicate event.
                OnGridSelectionChanged(this, EventArgs.Empty);
            }
        }

        private void OnGridSelectionChanged(object sender, EventArgs e)
        {
            if (_isFilling)
            {
                return;
            }

            // A current row that is not selected, as after ClearSelection, counts as no user.
            IUser newUser = _grid.CurrentRow == null || !_grid.CurrentRow.Selected ? null : _users[_grid.CurrentRow.Index];
            if (ReferenceEquals(newUser, _currentUser))
            {
                return;
            }

            // the previous user is still the selected one while SelectionChanging is raised
            SelectionChanging?.Invoke(this, EventArgs.Empty);
            _currentUser = newUser;
            SelectionChanged?.Invoke(this, new UserEventArgs(newUser));
        }

        private void OnGridCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // The role column is skipped because double-clicking there works on its combo box.
            if (e.RowIndex >= 0 && e.ColumnIndex != RoleColumn)
            {
                SelectionDoubleClicked?.Invoke(this, new UserEventArgs(_users[e.RowIndex]));
            }
        }

        private void OnGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_isFilling || e.RowIndex < 0 || e.ColumnIndex != RoleColumn)
            {
                return;
            }

            IUser user = _users[e.RowIndex];
            var changedUser = (IUser)user.Clone();
            // The cell value is a UserRoleType because the column's ValueMember is Role.
            changedUser.AccessRole = (UserRoleType)_grid.Rows[e.RowIndex].Cells[RoleColumn].Value;
            var args = new CancelableUserEventArgs(changedUser);
            UserChanged?.Invoke(this, args);
            if (args.IsCanceled)
            {
                // Refilling under _isFilling restores the old role without raising UserChanged
                // again.
                _isFilling = true;
                FillRow(e.RowIndex);
                _isFilling = false;
            }
        }

        private void OnGridKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                DeleteRequested?.Invoke(this, EventArgs.Empty);
                // The Delete key is marked handled so the grid does no further processing of it.
                e.Handled = true;
            }
        }

        private class RoleItem
        {
            public RoleItem(UserRoleType role)
            {
                Role = role;
                Text = TranslationHelper.GetUserRoleName(role);
            }

            public UserRoleType Role { get; private set; }

            public string Text { get; private set; }
        }
    }
}
