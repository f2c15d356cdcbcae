/*
 * Represents one variable declaration and can rewrite it inside a declaration block. One
 * constructor only holds the name, type, initial value and comment. The other splits the given
 * declaration text into lines, finds the line that declares the variable and keeps that line's
 * trailing comment. ToString rejoins the lines with CRLF, replacing that one line with a new "name
 * : type := value; (*comment*)" line built from the properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace EvreZo.Common.Plugin.DriveCustomization.Common {
	internal class VarDeclaration {
		private string inlineComment;
		private List<string> lines;
		/// <summary>
		/// Index into lines of the line to replace; it stays 0 when no line matches, so the first
		/// line is the one replaced.
		/// </summary>
		private int variableDefinitionLineNo;

		#region Constructors

		internal VarDeclaration(string variableName,
			string variableType,
			string initialValue,
			string comment) {
			this.Name = variableName;
			this.Type = variableType;
			this.InitValue = initialValue;
			this.inlineComment = comment;
		}

		/// <summary>
		/// With a null variable nothing is set and lines stays null, so ToString returns an empty
		/// string.
		/// </summary>
		internal VarDeclaration(IVariable variable, string variableText, string stInitValue) {
			if (variable != null) {
				// Parse 3S variable
				string fixedVarText = variableText.Replace("\r\n", "\n");
				this.lines = fixedVarText.Split('\n').ToList();

				for (int i = 0; i < this.lines.Count; i++) {
					string line = this.lines[i];
					// The test is a case-insensitive substring match on the name, a colon and a
					// semicolon, skipping lines that begin with a comment. The loop does not stop,
					// so the last matching line wins.
					if (line.ToLowerInvariant().Contains(variable.Name.ToLowerInvariant()) &&
						line.ToLowerInvariant().Contains(":") &&
						line.ToLowerInvariant().Contains(";") &&
						!line.TrimStart().ToLowerInvariant().StartsWith("//") &&
						!line.TrimStart().ToLowerInvariant().StartsWith("(*")) {
						this.ExtractInlineCommentWithFormatting(line);
						this.variableDefinitionLineNo = i;
					}
				}

				this.Name = variable.OrgName;
				this.Type = variable.Type.ToString();
				this.InitValue = stInitValue;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Keeps the text after the last ';' because each pass overwrites the previous one.
		/// Example: "x : INT; // speed" gives " // speed". A line without ';' leaves the comment
		/// unchanged.
		/// </summary>
		private void ExtractInlineCommentWithFormatting(string variableText) {
			var splitInlineComment = variableText.Split(';');
			if (splitInlineComment.Length > 1) {
				for (int i = 1; i < splitInlineComment.Length; i++) {
					this.inlineComment = splitInlineComment[i];
				}
			}
		}

		public override string ToString() {
			StringBuilder varBuilder = new StringBuilder();
			if (this.lines != null) {
				int totalLines = this.lines.Count;
				for (int i = 0; i < totalLines; i++) {
					if (i == this.variableDefinitionLineNo) {
						// Write New Variable line
						varBuilder.Append(this.GetNewVariableLine());
					}
					else {
						varBuilder.Append(this.lines[i]);
					}
					// Separators go only between lines, so the result has no trailing CRLF.
					if (i < totalLines - 1) varBuilder.Append("\r\n");
				}
			}
			return varBuilder.ToString();
		}

		private string GetNewVariableLine() {
			StringBuilder newVarLineBuilder = new StringBuilder();
			// The indent is the text before the first occurrence of the name in the lowercased
			// line. Example: "    Speed : INT;" gives four spaces.
			var indent = this.lines[this.variableDefinitionLineNo].ToLowerInvariant().Split(new string[] { this.Name.ToLowerInvariant() }, StringSplitOptions.None)[0];
			newVarLineBuilder.Append(indent);
			newVarLineBuilder.Append(this.Name);
			newVarLineBuilder.Append(" : ");
			newVarLineBuilder.Append(this.Type);

			if (!String.IsNullOrEmpty(this.InitValue)) {
				// Only an exact "STRING" type gets single quotes; any other type's value is
				// written as is. Example: type INT with value 5 gives "x : INT := 5".
				if (this.Type == "STRING") {
					newVarLineBuilder.Append(" := '" + this.InitValue + "'");
				}
				else {
					newVarLineBuilder.Append(" := " + this.InitValue);
				}
			}

			// InlineComment has its comment markers removed, so it is rewrapped in (* *). Example:
			// " // speed" becomes "; (* speed*)".
			if (!String.IsNullOrEmpty(this.InlineComment)) {
				newVarLineBuilder.Append("; (*" + this.InlineComment + "*)");
			}
			else {
				newVarLineBuilder.Append(";");
			}

			return newVarLineBuilder.ToString();
		}
		#endregion

		#region Public Properties

		public string InlineComment {
			get {
				// Removes the block and line comment markers, and returns an empty string when no
				// comment was found.
				return this.inlineComment?.Replace("(*", string.Empty).Replace("*)", string.Empty).Replace("//", string.Empty) ?? string.Empty;
			}
		}

		public string InitValue { get; private set; }
		public string Name { get; private set; }
		public string Type { get; private set; }

		#endregion
	}
}
