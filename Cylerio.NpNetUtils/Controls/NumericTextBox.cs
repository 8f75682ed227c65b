using System.Globalization;
using System.Windows.Forms;

namespace Cylerio.Controls
{
	/// <summary>
	/// A text box that takes digits only, and the separators, sign and space that it is allowed.
	/// </summary>
	public class NumericTextBox : TextBox
	{
		public bool AllowDecimalSeparator { get; set; }
		public bool AllowGroupSeparator { get; set; }
		public bool AllowNegativeSign { get; set; }
		public bool AllowSpace { get; set; }

		/// <summary>
		/// The text as a whole number; 0 when it is none.
		/// </summary>
		public int IntValue
		{
			get
			{
				int iValue;
				int.TryParse(Text, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out iValue);
				return iValue;
			}
			set { Text = value.ToString(CultureInfo.CurrentCulture); }
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
			string sKey = e.KeyChar.ToString();
			bool bAccepted = char.IsDigit(e.KeyChar) || char.IsControl(e.KeyChar)
				|| (AllowDecimalSeparator && sKey == nfi.NumberDecimalSeparator)
				|| (AllowGroupSeparator && sKey == nfi.NumberGroupSeparator)
				|| (AllowNegativeSign && sKey == nfi.NegativeSign)
				|| (AllowSpace && e.KeyChar == ' ');
			if (!bAccepted)
				e.Handled = true;
		}
	}
}
