/*
 * Parses one override cell into an operator and a new value. The value ends up as a double when it
 * is numeric and as the raw string otherwise.
 */
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    public class CRMTableCell
    {
		public CellValueOperator Operator { get; private set; }
		public object CellNewValue { get; private set; }
		public string CellRefValue { get; private set; }

		public CRMTableCell(string refValue, JToken jsonTableCell)
		{
			CellRefValue = refValue;
			CellNewValue = 0;
			if (jsonTableCell == null)
			{
				CellNewValue = "";
				Operator = CellValueOperator.SET;
				return;
			}
			var jsonString = jsonTableCell.Value<string>();
			if (!string.IsNullOrEmpty(jsonString))
			{
				double newValue;
				int prefCharInfo = 1;
				bool isNegative = false;
				// A leading '+', '-' or '*' picks the operator and is skipped: "-3.5" gives ADD
				// with -3.5, "*2" gives MUL with 2, "7" gives SET with 7.
				switch (jsonString[0])
				{
					case '+': Operator = CellValueOperator.ADD; break;
					case '-': isNegative = true; Operator = CellValueOperator.ADD;  break;
					case '*': Operator = CellValueOperator.MUL; break;
					default: Operator = CellValueOperator.SET; prefCharInfo = 0; break;
				};

				if (!double.TryParse(jsonString.Substring(prefCharInfo), System.Globalization.NumberStyles.Float,
					System.Globalization.CultureInfo.InvariantCulture, out newValue))
				{
					// Non-numeric text is kept whole with the chosen operator, so "+x" becomes ADD
					// with "+x".
					CellNewValue = jsonString;
					return;
				}
				CellNewValue = isNegative ? -newValue : newValue;
				return;
			}
			// Empty or non-text tokens must read as an int, or parsing fails here.
			var intValue = jsonTableCell.Value<int?>();
			if (!intValue.HasValue)
			{
				throw new GameParameterSelectorNotFoundException("table cell " + CellRefValue + " doesn't have a value of type string or int");
			}
			CellNewValue = (double)intValue.Value;
			Operator = CellValueOperator.SET;
		}

		public enum CellValueOperator
		{
			SET,
			ADD,
			MUL
		};
	}
}
