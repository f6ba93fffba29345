// Stand-in for the Trx framework (Trx.Communication.Channels.Database): written from this project's callers.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Trx.Messaging;
using Trx.Messaging.Iso8583;

namespace Trx.Communication.Channels.Database
{
    /// <summary>
    /// Turns a message into stored-procedure parameters, one per mapped field, and a read row back
    /// into a message. Fields and columns that are not mapped are left out. Names match without
    /// regard to case.
    /// </summary>
    public abstract class MessageToDatabaseSink : ISink
    {
        private readonly Dictionary<int, string> _parameterByField = new Dictionary<int, string>();
        private readonly Dictionary<string, int> _fieldByParameter = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        public void MapFieldNumberToDatabaseParameter(int fieldNumber, string parameterName)
        {
            _parameterByField[fieldNumber] = parameterName;
            _fieldByParameter[parameterName] = fieldNumber;
        }

        protected abstract Message CreateMessage();

        protected virtual void AddMessageParameters(Message message, List<DatabaseChannelParameter> parameters)
        {
        }

        /// <summary>True when the column was taken as a property of the message rather than a field.</summary>
        protected virtual bool ReadMessageParameter(Message message, DatabaseChannelParameter parameter)
        {
            return false;
        }

        public object Send(object message)
        {
            var msg = message as Message;
            if (msg == null)
                return message;

            var parameters = new List<DatabaseChannelParameter>();
            AddMessageParameters(msg, parameters);
            foreach (Field field in msg.Fields)
            {
                string parameterName;
                if (!_parameterByField.TryGetValue(field.FieldNumber, out parameterName))
                    continue;
                bool binary = field is BinaryField;
                parameters.Add(new DatabaseChannelParameter
                {
                    ParameterName = parameterName,
                    DbType = binary ? DbType.Binary : DbType.String,
                    Value = (object)(binary ? field.GetBytes() : (object)field.ToString()) ?? DBNull.Value
                });
            }
            return parameters;
        }

        public void Receive(object data, Action<object> next)
        {
            var parameters = data as List<DatabaseChannelParameter>;
            if (parameters == null)
            {
                next(data);
                return;
            }

            Message message = CreateMessage();
            foreach (DatabaseChannelParameter parameter in parameters)
            {
                if (parameter.Value == null || parameter.Value == DBNull.Value || ReadMessageParameter(message, parameter))
                    continue;
                int fieldNumber;
                if (!_fieldByParameter.TryGetValue(parameter.ParameterName, out fieldNumber))
                    continue;
                if (parameter.Value is byte[] bytes)
                    message.Fields.Add(fieldNumber, bytes);
                else
                    message.Fields.Add(fieldNumber, Convert.ToString(parameter.Value, CultureInfo.InvariantCulture));
            }
            next(message);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// Maps ISO 8583 messages; the message type identifier goes to its own parameter.
    /// </summary>
    public class Iso8583MessageToDatabaseSink : MessageToDatabaseSink
    {
        public string MessageTypeIdentifierParameterName { get; set; }

        protected override Message CreateMessage()
        {
            return new Iso8583Message();
        }

        protected override void AddMessageParameters(Message message, List<DatabaseChannelParameter> parameters)
        {
            var iso = message as Iso8583Message;
            if (iso != null && !string.IsNullOrEmpty(MessageTypeIdentifierParameterName))
                parameters.Add(new DatabaseChannelParameter
                {
                    ParameterName = MessageTypeIdentifierParameterName,
                    DbType = DbType.Int32,
                    Value = iso.MessageTypeIdentifier
                });
        }

        protected override bool ReadMessageParameter(Message message, DatabaseChannelParameter parameter)
        {
            if (!string.Equals(parameter.ParameterName, MessageTypeIdentifierParameterName, StringComparison.OrdinalIgnoreCase))
                return false;
            ((Iso8583Message)message).MessageTypeIdentifier = Convert.ToInt32(parameter.Value, CultureInfo.InvariantCulture);
            return true;
        }
    }
}
