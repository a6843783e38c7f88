namespace ObleTix.Util
{
    /// <summary>
    /// Works out a sampling interval in microseconds from a frequency and a period count, using
    /// integer arithmetic throughout.
    /// </summary>
    public class Formulae
    {
        //if F = freqInHz and P=requiredPeriodCount then Sample Time in microsecs  = 10^6/(F/P) microsecs
        //above forumae has to be derived as explained below
        //if F1 = Frequency in Hz and T =Time Period in secs  then F1 = 1/T. 
        //Solving for T , we have T = 1/F1
        //if P is requiredPeriodCount then we require P * T. 
        //So now the frequency reduces to F1/P.
        //So Taking into consideration the Time in micosecs , the sample time should be 10^6/(F/P) microsecs. Hence the above forumala holds good , by getting into microsecs by multiplying with 10^6
        //If the final equation is further simplified, we get the final equation as below
        //Sample Time = (10^6/(F/P))
        public int getSampleTimeInMicroSecs(int freqInHz,int periodCount)
        {
            // Multiplying before dividing truncates only once, to whole microseconds, so F=1000,
            // P=10 gives 10000 µs and F=1500, P=1000 gives 666666 µs. A frequency of zero leads
            // to a divide by zero.
            return (int)(1000000L * periodCount / freqInHz);
        }
    }
}
