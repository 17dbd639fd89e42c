/*
 * Both overloads return inStringLiteral unchanged and ignore the tag or enum value and the
 * alternate ResourceManager.
 */
using System.Resources;
using System;

namespace TORSARIA {
	public class CTranslator {

		public static string TranslateInternal( string inTag, string inStringLiteral, ResourceManager inAltRM = null ) {
			return inStringLiteral;
		}
		
		public static string TranslateInternal<T>( T inValue, string inStringLiteral, ResourceManager inAltRM = null ) where T: Enum {
			return inStringLiteral;
		}
	}
}
