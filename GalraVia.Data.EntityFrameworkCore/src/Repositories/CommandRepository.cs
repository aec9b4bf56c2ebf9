/*
 * Repository for Command entities that adds a lookup of all commands belonging to one electronic
 * type code and version.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class CommandRepository : 
        EntityRepository<Command, long>, 
        ICommandRepository
    {
        #region Constructors

        public CommandRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion Constructors

        #region Methods

        public List<Command> GetByTypeAndVersion(string type, string version)
        {
            // Include loads each command's ElectronicType in the same query, so reading it later
            // needs no lazy load; code and version must both match exactly, and no match gives an
            // empty list.
            return CurrentSession
                .Set<Command>()
                .Include(x => x.ElectronicType)
                .Where(x => x.ElectronicType.Code == type && x.ElectronicType.Version == version)
                .ToList();
        }

        #endregion Methods
    }
}
