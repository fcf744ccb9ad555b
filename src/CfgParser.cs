using System;
using System.Collections.Generic;

    // Parse a text with 'ini-style' content:
    // key=value
    // 
    // Lines that don't contain exactly one '=' are ignored.

    public class CfgParser {
        // an in-memory dictionary holds all the settings pairs:
        private Dictionary<string, string> _entries = new Dictionary<string, string>(); // (string,string) tuple

        // constructor - parses the passed text:
        public CfgParser(string cfgText) {
            _Parse(cfgText);
        }

		private void _Parse(string cfgText) {
			// Turn CRLF and lone CR into LF first, so text with any line ending splits into the
			// same lines.
			string[] lines = cfgText.Replace("\r\n", "\n").Replace("\r", "\n").Split(new[] { "\n" }, StringSplitOptions.None);

			// A key repeated on a later line overwrites the earlier value.
			foreach (string line in lines) {
				// split name and value
				string[] keyString = line.Split('=');
				// Lines with no '=' or more than one are skipped, so a value can never contain
				// '='.
				if (keyString.GetLength(0) != 2) continue;
                
                // trim whitespaces in front and after key and value
                string key = keyString[0].TrimEnd().TrimStart();
				string value = keyString[1].TrimEnd().TrimStart();
				// Length > 1 keeps a lone quote from reaching Substring with a negative length.
				// Only one pair of enclosing quotes is removed.
				if (value.Length > 1 && value.StartsWith("\"") && value.EndsWith("\"")) {
					value = value.Substring(1, value.Length - 2);
				}
                
                // add to dictionary
				_entries[key] = value;
			}
		}

        // public function Get takes a string as the param indentifying the
        // name pair you want to retrieve.
        // If found, it returns true with the reference parameter 'value'
        // containing your value. If the key cannot be found, it returns
        // false:

        // string:
        public bool Get(string id, ref string txt) {
            try {
                // A missing key throws, and the catch turns that into false. txt is left unchanged
                // then.
                txt = _entries[id];
                return true;
            }
            catch (Exception) {
                return false;
            }
        }

        // int:
        public bool Get(string id, ref int value) {
            try {
                string valstr = _entries[id];
                int v;
                // On a missing key or unparsable text the ref value keeps its prior content, so
                // callers can preset a default.
                if (!int.TryParse(valstr, out v)) {
                    return false;
                }
                value = v;
                return true;
            }
            catch (Exception ) {
                return false;
            }
        }

		public bool Get(string id, ref bool value ) {
			try {
				string valstr = _entries[id];
				int v;
				// Booleans are stored as integers: any nonzero number is true. Text like "true"
				// fails to parse and returns false.
				if(!int.TryParse(valstr, out v)) {
					return false;
				}
                value = (v != 0);
				return true;
			}
			catch(Exception) {
				return false;
			}
		}

        // float:
        public bool Get(string id, ref float value ) {
            try {
                string valstr = _entries[id];
                float v;
                // Invariant culture, so "1.5" parses the same whatever the device locale.
                if(!float.TryParse(valstr, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v)) {
                    return false;
                }
                value = (v);
                return true;
            }
            catch(Exception) {
                return false;
            }
        }
    }
