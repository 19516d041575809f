namespace MessageBeeper
{
	public class CheckResult
	{
		private int feedbackCount = 0;
		public int FeedbackCount {get{return feedbackCount;}set{feedbackCount = value;}}
		
		private int socialCount = 0;
		public int SocialCount {get{return socialCount;}set{socialCount = value;}}
		
		/// <summary>
		/// True when either count is positive; zero or negative counts mean nothing new.
		/// </summary>
		public bool hasMessages(){
			if (feedbackCount <= 0 && socialCount <= 0)
				return false;
			
			return true;
		}
	}
}
