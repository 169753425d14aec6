/*
 * Places a user in an A/B test from one random draw per test. The draw is cached in memory and in
 * PlayerPrefs under "abr_" plus the test name, so it lasts across runs.
 */
using UnityEngine;

namespace Garnodor.Analytics
{
	public class ABTest
	{
	    private float randomNumberCache = -1f;
	    private float RandomNumber
	    {
	        get
	        {
	            if (randomNumberCache >= 0f)
	                return randomNumberCache;
	            
	            randomNumberCache = PlayerPrefs.GetFloat("abr_" + Name, -1f);

	            if (randomNumberCache >= 0f)
	                return randomNumberCache;
	            
	            randomNumberCache = Random.value;
	            PlayerPrefs.SetFloat("abr_" + Name, randomNumberCache);

	            return randomNumberCache;
	        }
	    }


	    public float Percent { get; set; }
		public string Name { get; set; }
		public int GroupCount { get; set; }

		public bool IsInTest {
			get {
				return RandomNumber < Percent;
			}
		}

		public int GroupID {
			get {
                if (!IsInTest)
				    return 0;
				// Splits [0, Percent) evenly over the groups: with Percent 0.5 and GroupCount 2, a
				// draw of 0.3 gives ceil(1.2) = 2.
				return Mathf.CeilToInt((RandomNumber / Percent) * GroupCount);
			}
		}

		public ABTest(float percent, string name, int groupCount)
		{
			this.Percent = percent;
			this.Name = name;
			this.GroupCount = groupCount;
		}
	}
}
