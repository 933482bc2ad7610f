using System;
using System.Collections.Generic;
using System.Globalization;

namespace CA.GActData
{
	/// <summary>
	/// A scripted formula: numbers and variables joined by + - * / without brackets, * and /
	/// first, e.g. "50 + 2*dps + tech/2 - level*factor". Variables: level, dps and tech (the
	/// attacker's) and factor (the act object's rate). Computed exactly in decimal; the result is
	/// truncated toward zero.
	/// </summary>
	public class GADFormula
	{
		static readonly string[] VARIABLES = { "level", "dps", "tech", "factor" };

		readonly List<string> _tokens = new List<string>();

		/// <summary>
		/// Throws FormatException for anything else, an unknown variable or an empty text.
		/// </summary>
		public GADFormula(string s)
		{
			bool operandDue = true;
			int i = 0;
			while(i < s.Length){
				char c = s[i];
				if(char.IsWhiteSpace(c)){
					i++;
				}
				else if("+-*/".IndexOf(c) >= 0){
					// Only a sign may open the formula.
					if(operandDue && !(_tokens.Count == 0 && (c == '+' || c == '-'))) throw Fault(s);
					_tokens.Add(c.ToString());
					operandDue = true;
					i++;
				}
				else{
					int start = i;
					while(i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '.' || s[i] == '_')) i++;
					string t = s.Substring(start, i - start);
					decimal d;
					if(!operandDue || t.Length == 0
						|| (Array.IndexOf(VARIABLES, t) < 0 && !decimal.TryParse(t, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out d))) throw Fault(s);
					_tokens.Add(t);
					operandDue = false;
				}
			}
			if(operandDue) throw Fault(s);
		}

		static FormatException Fault(string s){
			return new FormatException("not a formula: " + s);
		}

		/// <summary>
		/// b is given true by every caller and is not read.
		/// </summary>
		public int Caculate(CA.Act.ChrState cs, CA.GActObject.GAOFactor factor, bool b)
		{
			return Evaluate(cs.level, cs.dps, cs.tech, (decimal)factor.rate);
		}

		public int Evaluate(decimal level, decimal dps, decimal tech, decimal factor)
		{
			decimal sum = 0, term = 0;
			char add = '+', mul = ' ';
			foreach(string t in _tokens){
				if(t == "+" || t == "-"){
					sum += (add == '-')?-term:term;
					add = t[0];
					mul = ' ';
				}
				else if(t == "*" || t == "/"){
					mul = t[0];
				}
				else{
					decimal v = (t == "level")?level
						:(t == "dps")?dps
						:(t == "tech")?tech
						:(t == "factor")?factor
						:decimal.Parse(t, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
					term = (mul == '*')?term * v:(mul == '/')?term / v:v;
				}
			}
			sum += (add == '-')?-term:term;
			return (int)sum;
		}
	}
}
