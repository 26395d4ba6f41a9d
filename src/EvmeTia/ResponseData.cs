/*
 * JsonUtility fills these public fields; the nested DorberoIdUrl needs Serializable for that.
 */
using System;
namespace EvmeTia
{
    class EndPointResponseData
	{
		public DorberoIdUrl dorberoid;
	}

	[Serializable]
	class DorberoIdUrl
	{
		public string url;
	}

	class InitResponseData
    {
		public string tk;
    }
}
