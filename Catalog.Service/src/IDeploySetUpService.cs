/*
 * Manages DeploySetUp records and their DeploySetUpProperty entries. Setups are addressed by IMO
 * string or integer index, and properties by IMO or pidx. Update is inherited for one setup, one
 * property or a sequence of properties. Each select by criteria, customer, availability or all
 * comes as a full sequence and as a paged Block. Deletes and InUse report through
 * ValidationResult.
 */
using System;
using System.Collections.Generic;

using Feather.Core;
using Feather.Core.Net;
using Galtalix.Data.Repository;

using Catalog.Domain.Scheduler;

namespace Catalog.Service
{
    public interface IDeploySetUpService :
        IUpdate<DeploySetUp>,
        IUpdate<DeploySetUpProperty>,
        IUpdate<IEnumerable<DeploySetUpProperty>>,
        IAcceptLogger
    {
        DeploySetUp SelectSetUp(String imo);
        DeploySetUp SelectSetUp(Int32 idx);
        IEnumerable<DeploySetUp> SelectSetUp(DeploySetUpCriteria criteria);
        IEnumerable<DeploySetUp> SelectSetUpByCust(String custcd);

        IEnumerable<DeploySetUp> SelectAvaliableSetUpAll();
        IEnumerable<DeploySetUp> SelectSetUpAll();

        IEnumerable<DeploySetUpProperty> SelectSetUpProperties(String imo);
        IEnumerable<DeploySetUpProperty> SelectSetUpProperties(Int32 pidx);

        /// <summary>
        /// Paged variants take a starting index, and maxRows and maxBlock default to 10.
        /// </summary>
        Block<DeploySetUp> SelectSetUp(DeploySetUpCriteria criteria, Int32 index, Int32 maxRows = 10, Int32 maxBlock = 10);
        Block<DeploySetUp> SelectSetUpByCust(String custcd, Int32 index, Int32 maxRows = 10, Int32 maxBlock = 10);
        Block<DeploySetUp> SelectAvaliableSetUpAll(Int32 index, Int32 maxRows = 10, Int32 maxBlock = 10);
        Block<DeploySetUp> SelectSetUpAll(Int32 index, Int32 maxRows = 10, Int32 maxBlock = 10);

        ValidationResult DeleteSetUp(Int32 idx);
        ValidationResult DeleteSetUp(String imo);

        /// <summary>
        /// Removes one property by name; DeleteProperties takes only the parent key.
        /// </summary>
        ValidationResult DeleteProperty(Int32 pidx, String propName);
        ValidationResult DeleteProperties(Int32 pidx);

        ValidationResult DeleteProperty(String imo, String propName);
        ValidationResult DeleteProperties(String imo);

        /// <summary>
        /// The in-use flag is passed as the string yn, not as a Boolean.
        /// </summary>
        ValidationResult InUse(String imo, String yn);
        /// <summary>
        /// Takes a setup and its properties in one call, unlike the separate inherited Update
        /// overloads.
        /// </summary>
        ValidationResult Update(DeploySetUp setup, IEnumerable<DeploySetUpProperty> properties);
    }
}
