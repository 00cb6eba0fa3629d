/*
 * Lets the user give the staff record held in GM.gm.__CURRENT_OPENED_USER a login name and
 * password, or change them. Cancel drops that shared record and takes this control out of the
 * drawer. Save checks the name, login and password, gathering every failure into one red toast.
 * When all checks pass, it writes the name, the login and a SHA-256 hash of the login plus the
 * password to the record's Responsibles row. It then adds the record to __USERS, reloads
 * StaffCollection and closes the drawer. Save reads the shared record without a null check, so it
 * must be set before Save is clicked.
 */
using RFCommon;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TetrFramework;

namespace RF_CORE_MANAGEMENT.UI
{
    /// <summary>
    /// Interaction logic for CardUserLoginPass.xaml
    /// </summary>
    public partial class CardUserLoginPass : UserControl
    {
        public CardUserLoginPass()
        {
            InitializeComponent();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Clears the shared record so no later screen treats it as still open.
            GM.gm.__CURRENT_OPENED_USER = null;
            GM.gm.OnRemoveAControlFromDrawer(this);
        }

        private void SAVE_Click(object sender, RoutedEventArgs e)
        {
            // Each failed rule sets this flag to false and adds a line, so the user sees all
            // problems at once, not only the first.
            bool _is_ok = true;
            string _msgs = $"";

            if (ThePass1.Password.ToString() != ThePass2.Password.ToString())
            {
                _is_ok = false;
                _msgs += $"Please re-enter the passwords, they are not matching.\r\n";
            }

            // Lengths are measured after Trim, so "  ab " counts as 2 and fails.
            if (TheUser.Text.Trim().Length < 3)
            {
                _is_ok = false;
                _msgs += $"The user login should be at lease 3 symbol lenght.\r\n";
            }

            if (TheName.Text.Trim().Length < 4)
            {
                _is_ok = false;
                _msgs += $"The user Name (Last, First) should be at least 4 symbol lenght.\r\n";
            }

            // PASSWORD CHECK

            if (ThePass1.Password.ToString().Length < 8 ||
                        ThePass1.Password.ToString().Length > 16)
            {
                // The composition checks in the else branch run only when the length is 8 to 16,
                // so a 5-character password reports only this length error.
                _is_ok = false;
                _msgs += $"The password lenght can`t be less then 8 and more then 16 chars.\r\n";
            }
            else
            {
                int _lower_case_count = 0;
                int _upper_case_count = 0;
                int _number_count = 0;
                int _symbol_count = 0;
                string _other_symbols = "";

                const string UPPER_CASE = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                const string LOWER_CASE = "abcdefghijklmnopqrstuvwxyz";
                const string ONLY_NUMBERS = "0123456789";
                const string SYMBOLS = "!@#$%^&*()";

                string _pass = ThePass1.Password.ToString();

                // Each character counts toward the first set that contains it. Anything outside
                // the four sets, such as a space or '-', goes into _other_symbols. For example,
                // "Abcdefg1!" counts upper 1, lower 6, number 1, symbol 1, and passes.
                for (int _i = 0; _i < _pass.Length; _i++)
                {
                    char _simb_ = _pass[_i];

                    if (ONLY_NUMBERS.Contains(_simb_))
                    {
                        _number_count++;
                    }
                    else if (LOWER_CASE.Contains(_simb_))
                    {
                        _lower_case_count++;
                    }
                    else if (UPPER_CASE.Contains(_simb_))
                    {
                        _upper_case_count++;
                    }
                    else if (SYMBOLS.Contains(_simb_))
                    {
                        _symbol_count++;
                    }
                    else
                    {
                        _other_symbols += _simb_;
                    }
                }

                if (_upper_case_count < 1)
                {
                    _is_ok = false;
                    _msgs += $"The password mast contain at least 1 upper case letter.\r\n";
                }

                if (_lower_case_count < 1)
                {
                    _is_ok = false;
                    _msgs += $"The password mast contain at least 1 lower case letter.\r\n";
                }

                if (_number_count < 1)
                {
                    _is_ok = false;
                    _msgs += $"The password mast contain at least 1 number.\r\n";
                }

                if (_symbol_count < 1)
                {
                    _is_ok = false;
                    _msgs += $"The password mast contain at least 1 symbol.\r\n";
                }

                if (_other_symbols.Length > 0)
                {
                    _is_ok = false;
                    // The rejected characters are listed as typed, repeats included.
                    _msgs += $"The password can`t contain this symbols " + _other_symbols + " .\r\n";
                }

            }

            // Logins are compared lower-cased and trimmed. Records with the opened user's own ID
            // are skipped, so saving an unchanged login is not reported as taken.
            var _double_login = GM.gm.__USERS.FirstOrDefault(p => p.UserName?.ToLower().Trim()
                                        == TheUser.Text.ToLower().Trim() && p.ID != GM.gm.__CURRENT_OPENED_USER?.ID);

            if (_double_login != null)
            {
                _is_ok = false;
                _msgs += $"login is busy.\r\n";
            }

            if (_is_ok)
            {
                try
                {
                    GM.gm.__CURRENT_OPENED_USER.Name = TheName.Text.Trim();
                    // Stored in the same trimmed, lower-case form that the duplicate check
                    // compares against.
                    GM.gm.__CURRENT_OPENED_USER.UserName = TheUser.Text.Trim().ToLower();

                    // Single quotes are doubled so the values stay inside the N'...' literals of
                    // the SQL text.
                    string _safe_name = GM.gm.__CURRENT_OPENED_USER.Name.Replace("'", "''");
                    string _safe_user = GM.gm.__CURRENT_OPENED_USER.UserName.Replace("'", "''");

                    // Updates only the row whose ID matches the opened record and sets IsUser to
                    // 1. The stored hash covers the lower-case login followed by the trimmed
                    // password, so changing the login also changes the hash.
                    if (Actions.PopulateNonQuery($@"BEGIN TRAN USERUPDATE
                                    UPDATE [{GM._DB_}].[dbo].[Responsibles]
                                  SET 
                                       [FullName] = N'{_safe_name}'
                                      ,[IsUser] = {1}
                                      ,[Username] = N'{_safe_user}'
                                      ,[Psd] = N'{(GM.gm.__CURRENT_OPENED_USER.UserName + ThePass1.Password.ToString().Trim())
                                                .ToSHA256_hash()}'
                                  WHERE ID = {GM.gm.__CURRENT_OPENED_USER.ID}

                                   COMMIT TRAN USERUPDATE"))
                    {
                        // Adds the record so later duplicate-login checks include it.
                        GM.gm.__USERS.Add(GM.gm.__CURRENT_OPENED_USER);
                        // The login checks StaffCollection, so it is read again for the new password to work without a restart.
                        GM.gm.StaffCollection = Fetcher.GetStaffList().Result;

                        GM.gm.OnToast(new RFAlert()
                        {
                            Message = $"The user successfully saved",
                            Color = ColorEnum.Green
                        });
                    }

                    // Runs whether the update returned true or false, so the drawer closes either
                    // way. Only an exception skips it, and then the form stays open with its
                    // inputs.
                    GM.gm.OnRemoveAControlFromDrawer(this);
                    GM.gm.__CURRENT_OPENED_USER = null;

                }
                catch (SqlException sx)
                {
                    // SQL errors are prefixed EXSQL8 and all other errors ERRX8. Both are shown
                    // through RFMessageInfo.
                    if (GM.gm != null)
                    {
                        GM.gm.RFMessageInfo = new RFMessageInfo()
                        {
                            Phrase = $"EXSQL8: " + sx.Message
                        };
                    }
                }
                catch (Exception ex)
                {
                    if (GM.gm != null)
                    {
                        GM.gm.RFMessageInfo = new RFMessageInfo()
                        {
                            Phrase = $"ERRX8: " + ex.Message
                        };
                    }
                }
            }
            else
            {
                // Shows every gathered message in one red toast. Nothing is saved and the drawer
                // stays open for corrections.
                GM.gm.OnToast(new RFAlert()
                {
                    Message = _msgs,
                    Color = ColorEnum.Red
                });

            }
        }
    }
}
