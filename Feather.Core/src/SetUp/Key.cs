/*
 * String constants for set-up keys, grouped as Property names, a Namespace string and Type names.
 * Property and Type repeat many of the same strings, such as "authenticator", "queue" and
 * "handler", so what a key means depends on which group the reader uses. Lookups compare the exact
 * strings written here, so changing a constant's value changes what the set-up data must contain.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Feather.Core.SetUp
{
    public static class Key
    {
        /// <summary>
        /// Names of set-up properties. The class holds only constants and has a public constructor,
        /// so an instance carries no state.
        /// </summary>
        public sealed class Property
        {
            public const string Authenticator = "authenticator";
            public const string AuthenticatorCollection = "authenticators";
            public const string Connection = "connection";
            public const string ConnectionCollection = "connections";
            public const string Constructor = "construct_arg";
            public const string ConstructorCollection = "construct_args";
            public const string Default = "default";
            public const string Description = "description";
            public const string DisplayName = "display-name";
            public const string Direction = "direction";
            public const string Enabled = "endabled";
            public const string EnableSsl = "enable-ssl";
            public const string File = "file";
            public const string FileCollection = "files";
            /// <summary>
            /// 로그 레벨
            /// </summary>
            public const string Level = "level";
            // 로그
            public const string LoggerSource = "logger_source";
            /// <summary>
            /// LoggerType and LoggerTypeCollection use the same strings as their counterparts in
            /// Type.
            /// </summary>
            public const string LoggerType = "logger";
            public const string LoggerTypeCollection = "loggers";
            public const string Handler = "handler";
            public const string HandlerCollection = "handlers";
            public const string Host = "host";
            public const string HostCollection = "hosts";
            public const string Id = "id";
            public const string Interval = "interval";
            /// <summary>
            /// Initializer is "init" and its collection is "inits". Type has no constants for
            /// these.
            /// </summary>
            public const string Initializer = "init";
            public const string InitializerCollection = "inits";
            public const string KeepAlive = "keep_alive";
            public const string Method = "method";
            public const string Name = "name";
            public const string Ordinal = "ordinal";
            public const string Path = "path";
            public const string Parameter = "param";
            public const string ParameterCollection = "params";
            public const string Password = "password";
            public const string PollingPeriod = "polling";
            public const string PollingPeriodCollection = "pollings";
            public const string Port = "port";
            /// <summary>
            /// ProbingPath and Path both hold "path", so a lookup by either one finds the same
            /// entry.
            /// </summary>
            public const string ProbingPath = "path";
            public const string Queue = "queue";
            public const string QueueCollection = "queues";
            public const string QueueGroup = "queue_group";
            public const string QueueGroupCollection = "queue_groups";
            public const string Task = "task";
            public const string TaskCollection = "tasks";
            public const string Type = "type";
            /// <summary>
            /// SetUpData is the single element "item" and SetUpDataCollection is its container
            /// "data". Type uses the same pair.
            /// </summary>
            public const string SetUpData = "item";
            public const string SetUpDataCollection = "data";
            public const string ShowTime = "show_time";
            public const string ShowLevel = "show_level";
            public const string UserId = "user_id";
            public const string Use = "use";
            public const string UsePassive = "use_passive";
            public const string UseBinary = "use_binary";
            public const string Value = "value";
            public const string ValueType = "value_type";

            public Property() { }
        }

        /// <summary>
        /// A namespace string for set-up keys. Any lookup qualified with it must match it exactly.
        /// </summary>
        public static class Namespace
        {
            public const String Default = "http://www.galtalix.com/lwf/1.0.0.0";
        }

        /// <summary>
        /// Names of set-up item types. These include host kinds (ftp, http, https, tcp, pop3, smtp,
        /// udp), reference kinds ending in _ref, and plural collection forms.
        /// </summary>
        public static class Type
        {
            public const string AppConfigHost = "app_config";
            public const string Authenticator = "authenticator";
            public const string AuthenticatorCollection = "authenticators";
            public const string AuthenticatorSetUpRef = "auth_ref";
            public const string Connection = "connection";
            public const string ConnectionCollection = "connections";
            public const string ConnectionSetUpRef = "connection_ref";
            public const string FtpHost = "ftp";
            public const string Interval = "interval";
            public const string Invoker = "invoker";
            public const string InvokerCollection = "invokers";
            public const string InvokerSetUpRef = "invoker_ref";
            // 로그 소스
            public const string LoggerSourceSetUp = "log_source";
            public const string LoggerType = "logger";
            public const string LoggerTypeCollection = "loggers";
            public const string Handler = "handler";
            public const string HandlerCollection = "handlers";
            public const string Host = "host";
            public const string HostCollection = "hosts";
            public const string HostSetUpRef = "host_ref";
            public const string HttpHost = "http";
            public const string HttpsHost = "https";
            public const string NetTcpHost = "tcp";
            public const string Parameter = "param";
            public const string ParameterCollection = "params";
            public const string PollingPeriod = "polling";
            public const string PollingPeriodCollection = "pollings";
            public const string PollingPeriodRef = "polling_ref";
            public const string Pop3Host = "pop3";
            public const string Queue = "queue";
            public const string QueueCollection = "queues";
            public const string QueueSetUpRef = "queue_ref";
            public const string QueueSetUpRefGroup = "queue_ref_group";
            public const String SetUpRef = "ref";
            public const String SetUpRefCollection = "refs";
            public const string SetUpData = "item";
            public const string SetUpDataCollection = "data";
            public const string ServerSetUp = "svr_setup";
            public const string ServerSetUpGroup = "svr_setup_group";
            public const string ServerSetUpFile = "svr_setup_file";
            public const string SmtpHost = "smtp";
            public const string TaskSetUp = "task";
            public const string TaskSetUpCollection = "tasks";
            public const string TypeDefinition = "type_def";
            public const string TypeDefinitionCollection = "type_defs";
            public const string UdpHost = "udp";
        }
    }
}
