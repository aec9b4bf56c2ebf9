/*
 * Finds parameter groups through their ElectronicTypes link rows, filtering on the linked type's
 * id, its module type, or its code and version, and loading each result into a list.
 */
using System.Collections.Generic;
using System.Linq;
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;
using GalraVia.Shared.Enums;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class ParameterGroupRepository : EntityRepository<ParameterGroup, long>, IParameterGroupRepository
    {
        #region Constructors

        public ParameterGroupRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion Constructors

        #region Methods

        public IList<ParameterGroup> GetParameterGroupsByElectronicId(long electronicId)
        {
            // Filters on the link row's foreign key, so no join to the electronic type table is
            // needed; a group linked several times still appears once.
            return CurrentSession.Set<ParameterGroup>()
                .Where(x => x.ElectronicTypes.Any(y => y.ElectronicType_Id == electronicId)).ToList();
        }

        public IList<ParameterGroup> GetParameterGroupsByModuleType(ModuleType moduleType)
        {
            // A group qualifies if any linked type has the module type, so groups shared with
            // other module types are included too.
            return CurrentSession.Set<ParameterGroup>()
                .Where(x => x.ElectronicTypes.Any(y => y.ElectronicType.ModuleType == moduleType)).ToList();
        }

        public IList<ParameterGroup> GetParameterGroupsByVersionAndCode(string code, string version)
        {
            // Code and version must both match on the same linked type; a group whose code and
            // version match only on two different links is not returned.
            return CurrentSession.Set<ParameterGroup>()
                .Where(x => x.ElectronicTypes.Any(y => y.ElectronicType.Code == code && y.ElectronicType.Version == version))
                .ToList();
        }

        #endregion Methods
    }
}
