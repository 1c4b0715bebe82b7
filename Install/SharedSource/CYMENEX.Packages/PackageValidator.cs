/*
 * Reads a package's XML description and returns its fields through out parameters, after checking
 * its type against the one asked for. Validate loads the file and parses the type. It then stops,
 * or fills the remaining fields from GetValue, which finds the first element of that name anywhere
 * in the document and returns its value attribute, or an empty string.
 */
using System;
using System.Globalization;
using System.Xml;

namespace CYMENEX.Packages {
	// Reads package.inf, the description of each .mv2 package, in System.cfg.xml's style:
	// <package><type value="REALTIME"/><description value="v"/><version value="12"/><minversion value="3"/><emergencyfix value="0"/><builddate value="2009-06-30"/></package>
	static class PackageValidator {
		public enum Types {
			UNKNOWN,
			GENERIC,
			INSTALLER,
			HELP,
			REALTIME
		}

		public static bool Validate( string infPath, Types validateAs, out Types type, out string description, out int version, out int minVersion, out bool emergencyFixOnly, out DateTime buildDate, out string errText ) {
			type = Types.UNKNOWN;
			description = "";
			version = 0;
			minVersion = 0;
			emergencyFixOnly = false;
			buildDate = DateTime.MinValue;
			errText = "";

			XmlDocument doc = new XmlDocument();
			// With no resolver, references to external resources in the file are not fetched
			// during Load.
			doc.XmlResolver = null;
			try {
				doc.Load( infPath );
			}
			catch ( Exception e ) {
				errText = e.Message;
				return false;
			}

			// A missing or unknown type fails TryParse and leaves type at its default, UNKNOWN,
			// the enum's first member; matching ignores case.
			Enum.TryParse( GetValue( doc, "type" ), true, out type );
			// GENERIC accepts any type; a mismatch returns false with errText still empty, so
			// callers can tell it apart from a load failure.
			if ( validateAs != Types.GENERIC && type != validateAs ) {
				return false;
			}

			description = GetValue( doc, "description" );
			// A missing or non-numeric version or minversion stays 0 instead of failing.
			int.TryParse( GetValue( doc, "version" ), out version );
			int.TryParse( GetValue( doc, "minversion" ), out minVersion );
			emergencyFixOnly = ( GetValue( doc, "emergencyfix" ) == "1" );
			// Only the exact form year-month-day is accepted; anything else leaves buildDate at
			// DateTime.MinValue and still returns true.
			DateTime.TryParseExact( GetValue( doc, "builddate" ), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out buildDate );
			return true;
		}

		private static string GetValue( XmlDocument doc, string name ) {
			XmlElement elem = doc.SelectSingleNode( "//" + name ) as XmlElement;
			return ( elem == null ) ? "" : elem.GetAttribute( "value" );
		}
	}
}
