// Stand-in for Discord.Net 0.9's DiscordClient and for Discord's servers: the bot signs in to nothing,
// and each line typed on the console is a message posted in its one text channel.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Discord
{
    public enum LogSeverity
    {
        Error,
        Info
    }

    public enum TokenType
    {
        Bot
    }

    public class LogMessageEventArgs : EventArgs
    {
        public LogMessageEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    public class DiscordConfig
    {
        public LogSeverity LogLevel { get; set; }
        public EventHandler<LogMessageEventArgs> LogHandler { get; set; }
    }

    public class DiscordClient
    {
        readonly DiscordConfig config = new DiscordConfig();
        readonly List<object> services = new List<object>();

        public DiscordClient(Action<DiscordConfig> configure)
        {
            configure(config);
            CurrentUser = new User("Bot");
            Channel = new Channel(CurrentUser);
        }

        public User CurrentUser { get; }
        public Channel Channel { get; }
        public event Func<Message, Task> MessageReceived;

        public void AddService(object service)
        {
            services.Add(service);
        }

        public T GetService<T>()
        {
            return services.OfType<T>().FirstOrDefault();
        }

        public void Log(LogSeverity severity, string message)
        {
            if (severity <= config.LogLevel && config.LogHandler != null)
            {
                config.LogHandler(this, new LogMessageEventArgs(message));
            }
        }

        public Task Connect(string token, TokenType type)
        {
            Log(LogSeverity.Info, "Connected");
            return Task.CompletedTask;
        }

        // Runs the action, then posts each line of standard input as a message ("Name: text" by Name, a member,
        // else by User, the server's owner) and waits for it to be handled; returns when the input ends.
        public void ExecuteAndWait(Func<Task> action)
        {
            action().GetAwaiter().GetResult();
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                Match poster = Regex.Match(line, @"^(\S+): (.*)$");
                Message message = poster.Success
                    ? Channel.Post(new User(poster.Groups[1].Value), poster.Groups[2].Value)
                    : Channel.Post(new User("User", true), line);
                if (MessageReceived != null)
                {
                    MessageReceived(message).GetAwaiter().GetResult();
                }
            }
        }
    }
}
