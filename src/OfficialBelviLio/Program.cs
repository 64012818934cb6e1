/*
 * Starts the bot by constructing MyBot, whose constructor does all the work.
 */
using BelviLio;


namespace OfficialBelviLio
{
    class Program
    {
        static void Main(string[] args)
        {
            new MyBot();
        }
    }
}
