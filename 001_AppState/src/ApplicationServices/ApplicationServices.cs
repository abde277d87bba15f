/*
 * Declares a read-only entity contract and an enum of result codes for a database copy.
 */
using System;
using DataAccessDB;

namespace ApplicationServices
{	
	public interface IEntity {

		String Currency { get; }
		String Name { get; }
		bool IsConsolidated { get; }

	}
	
	public enum CopyDatabaseEnum {
		AlreadyInPlace,
		Copied,
		Failed,
		TargetDirectoryNotExists,
    	StockDatabaseDoesNotExist
    }
}
