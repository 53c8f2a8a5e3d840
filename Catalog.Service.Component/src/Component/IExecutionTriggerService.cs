/*
 * Declares the contract for a disposable, logger-accepting store of named execution time records
 * that can begin and end a run by name, set one up with a display name and optional description,
 * list all or available ones, fetch one by name, and test whether it is in time.
 */
using System;
using System.Collections.Generic;
using Catalog.Code;
using Galtalix.Data;
using Galtalix.Data.Repository;
using Catalog.Domain.Service;
using Feather.Core;
using Feather.Core.Net;
using Galtalix.Core;

namespace Catalog.Service.Component
{
    public interface IExecutionTriggerService : IDisposable,IDataPersistence<ExecutionTimeT>,IAcceptLogger
    {
        ValidationResult BeginExecution(string name);
        ValidationResult EndExecution(string name);
        IExecutionTriggerService Init(string name,string displayName, string desc = null);
        IEnumerable<ExecutionTimeT> SelectAll();
        IEnumerable<ExecutionTimeT> SelectAvailables();
        ExecutionTimeT SelectByName(string name);
        bool InTime(string name);
    }
}
