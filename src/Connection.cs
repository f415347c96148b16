/// <summary>
/// Reports whether the device has any network reachability, counting every reachable state as
/// available.
/// </summary>
public static class Connection
{
	public static bool InternetAvailable {
		get{
			if(UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable){
				return false;
			} else{
				return true;
			}
		}
		
	}
}
