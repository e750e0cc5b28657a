/*
 * Implements IConfigAppRepository, but every member throws NotImplementedException. AddService
 * registers no mapping for this interface.
 */
using OBS_ACTION.CORE.Interfaces;
using OBS_ACTION.CORE.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OBS_ACTION.INFRASTRUCTURE.Repository
{
    public class ConfigAppRepository : IConfigAppRepository
    {
        /// <summary>
        /// Protected, so only a derived class can call this constructor.
        /// </summary>
        protected ConfigAppRepository()
        {

        }
        public Task<bool> Add(ConfigApp entity)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<ConfigApp>> GetAll()
        {
            throw new NotImplementedException();
        }

        public Task<ConfigApp> GetById(string id)
        {
            throw new NotImplementedException();
        }

        public void Remove(string id)
        {
            throw new NotImplementedException();
        }

        public Task<bool> Update(ConfigApp entity)
        {
            throw new NotImplementedException();
        }
    }
}
