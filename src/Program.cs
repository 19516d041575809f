using System;
using System.Threading;
using System.Windows.Forms;

namespace MessageBeeper
{
	/// <summary>
	/// Class with program entry point.
	/// </summary>
	internal sealed class Program
	{
		static Mutex mutex = new Mutex(true, "{8F6F0AC4-B9A1-45fd-A8CF-72F044RBDE8F}");
		
        [STAThread]
        static void Main(string[] args)
        {
        	try{
	        	// A zero timeout makes a second instance exit at once instead of waiting for the
	        	// first.
	        	if (mutex.WaitOne(TimeSpan.Zero, true)) {
	        		Application.EnableVisualStyles();
	            	Application.SetCompatibleTextRenderingDefault(false);
	            	 
	            	Application.Run(new MainForm());
	            	
	            	mutex.ReleaseMutex();
	        	}
        	}
        	catch (Exception exc) {
        		// Any failure while the app runs is shown in full.
        		MessageBox.Show(exc.ToString());
        	}
        }
        
	}
}
