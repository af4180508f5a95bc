using UnityEngine;
using System.Net;
using System.Net.NetworkInformation;


//Class that has all the feature to run multiple tests on the network
public class NetworkTester
{	
	public delegate void networkTestDelegate (bool status);
	//Delegated connection test
	public static void testConnectionDelegated (networkTestDelegate callBack){
		try
		{
			using (var client = new WebClient())
				using (var stream = client.OpenRead("http://www.google.com"))
			{
				callBack (true);
			}
		}
		catch
		{
			callBack (false);
		}
		
	}	
	
	//Blocking call to test the network
	public static bool testConnection () {
		try
		{
			using (var client = new WebClient())
				using (var stream = client.OpenRead("http://www.google.com"))
			{
				return true;
			}
		}
		catch
		{
			return false;
		}
	}


	
}
