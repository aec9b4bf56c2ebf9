/*
 * Queries Parameter rows through the base repository's CurrentSession, filtering by the electronic
 * type's code and version or by its id, loading each parameter's ElectronicType eagerly, and
 * checks a parameter's name against a list.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class ParameterRepository : EntityRepository<Parameter, long>, IParameterRepository
    {
        public ParameterRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public List<Parameter> GetByCodeAndVersion(string type, string version)
        {
            // Returns every parameter whose electronic type matches both strings as the database
            // compares them, read into memory at once; no match gives an empty list.
            return CurrentSession.Set<Parameter>().Include(x=>x.ElectronicType).Where(x=>x.ElectronicType.Code == type && x.ElectronicType.Version == version).ToList();
        }
        public List<Parameter> GetByCodeAndVersionForGalraVia(string code, string firmware)
        {
            // Same filter as GetByCodeAndVersion, but keeps only parameters whose GalraVia flag is
            // set.
            return CurrentSession.Set<Parameter>().Include(x=>x.ElectronicType).Where(x=>x.ElectronicType.Code == code && x.ElectronicType.Version == firmware && x.GalraVia).ToList();
        }
        public IList<Parameter> GetByDeviceId(long deviceId)
        {
            // Filters on the electronic type's id, not on a DeviceIdEntry, and keeps only
            // parameters flagged GalraVia.
            return CurrentSession.Set<Parameter>().Include(x=>x.ElectronicType).Where(x=>x.ElectronicType.Id == deviceId && x.GalraVia).ToList();
        }
        public bool ParameterHasOneOfNames(long id, List<string> list)
        {
            // True only when a parameter with this id exists and its Name is in the list; an
            // unknown id or an empty list gives false.
            return CurrentSession.Set<Parameter>().Any(x=>x.Id == id && list.Contains(x.Name));
        }

    }
}
