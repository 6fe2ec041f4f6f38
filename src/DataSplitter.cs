//An account's data holds its counts as "Kills=3/Deaths=1"
public class DataSplitter
{
    public static int KillCount(string data){
        return ValueOf(data, "Kills");
    }

    public static int DeathCount(string data){
        return ValueOf(data, "Deaths");
    }

    /// <summary>
    /// Splits on '/' then '=': "Kills=3/Deaths=1" with "Deaths" gives 1. An absent key gives 0, and
    /// a non-number throws.
    /// </summary>
    static int ValueOf(string data, string key){
        foreach(string part in data.Split('/')){
            string[] pair = part.Split('=');
            if(pair[0] == key){
                return int.Parse(pair[1]);
            }
        }
        return 0;
    }
}
