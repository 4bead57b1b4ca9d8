/*
 * Holds int, float and long values in memory offset by a random amount, so the stored field never
 * equals the real value; each class is serializable and starts at zero.
 */
using UnityEngine;

namespace AppDefine
{
	[System.Serializable]
	public class Crypt_Int{
		private int _number;
		private int rnd_crypt;
		public Crypt_Int()
		{
			this.Number = 0;
		}
		public int Number
		{
			get
			{
				return _number - rnd_crypt;
			}
			set
			{
				int temp = _number - rnd_crypt;

				// Every write draws a fresh offset, 1000 to 9999 here since the int overload
				// excludes its maximum; writing 5 with offset 4321 stores 4326.
				rnd_crypt =  Random.Range(1000,10000);

				_number = value + rnd_crypt;
			}
		}
	}

	[System.Serializable]
	public class Crypt_Float{
		private float _number;
		private float rnd_crypt;
		public Crypt_Float()
		{
			this.Number = 0f;
		}
		public float Number
		{
			get
			{
				return _number - rnd_crypt;
			}
			set
			{
				float temp = _number - rnd_crypt;

				rnd_crypt =  Random.Range(1000f, 10000f);

				_number = value + rnd_crypt;
			}
		}
	}

	[System.Serializable]
	public class Crypt_Long{
		private long _number;
		private long rnd_crypt;
		public Crypt_Long()
		{
			this.Number = 0;
		}
		public long Number
		{
			get
			{
				return _number - rnd_crypt;
			}
			set
			{
				long temp = _number - rnd_crypt;

				rnd_crypt =  Random.Range(100000,1000000);

				_number = value + rnd_crypt;
			}
		}
	}

}
