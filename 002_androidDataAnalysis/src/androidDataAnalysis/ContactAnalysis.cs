/*
 * Builds one ContactChunk per raw contact from the contacts data table and lets callers look up
 * contact names by address. ProcessSqlReader gets one row per data item and merges rows with the
 * same record_id into a single chunk. It then files each value, by its type_id, as the contact's
 * name or as an address entry. pairContactNames scans the stored chunks, and MessageAnalysis uses
 * it to name message senders after this analysis has run.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace androidDataAnalysis
{
    internal class ContactAnalysis : sqliteAnalysis
    {
        public ContactAnalysis()
        {
            try
            {
            	m_type = tagAnalysisDataType.TAG_ANALYSIS_DATA_TYPE_CONTACT;
            
            	//raw_contact_id host id, type, data(location)
            	m_dbAnalyse.Add("select raw_contact_id as record_id, display_name as name, mimetype_id as type_id, data1 as value from data left join raw_contacts on raw_contacts.[_id] = raw_contact_id");
            
            	// The count is taken from raw_contacts, so m_total is the number of contacts,
            	// while the row query returns one row per data item.
            	m_calcCount.Add("select count(_id) from raw_contacts");
            
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }
        
        /// <summary>
        /// Returns the name of each stored contact that has an address equal to number, ignoring
        /// case. Each contact is added at most once, because the inner loop breaks on its first
        /// match. Email entries are compared as well. The result is an empty list when nothing
        /// matches and null when m_datas is null.
        /// </summary>
        public List<string> pairContactNames(string number)
        {
            if (null == m_datas)
            {
                return null;
            }

            int addressIndex, contactIndex;
            List<Dictionary<string, object>> addressInfo;
            List<string> values;
            ContactChunk chunk;

            values = new List<string>();

            for (contactIndex = 0; contactIndex < m_datas.Count; ++contactIndex)
            {
                chunk = (ContactChunk)m_datas[contactIndex];
                addressInfo = chunk.AddressInfo;

                for (addressIndex = 0; addressIndex < addressInfo.Count; ++addressIndex)
                {
                    // Phone addresses were stored after CountryCode.EraseArea, so callers must
                    // pass number in that same form for it to match.
                    if (((string)addressInfo[addressIndex]["key_contactd_address"]).Equals(number, StringComparison.OrdinalIgnoreCase))
                    {
                        values.Add(chunk.Name);
                        break;
                    }
                }
            }

            return values;
        }

        protected override void ProcessSqlReader(SQLiteDataReader reader)
        {
            ContactChunk pContactChunck = null;
            string fieldValue = null;
            int contactType = 0;
            int fieldIndex;
            string fieldName;
            tagContactAddressType addressType;
            Dictionary<string, object> data;
            
            // Maps record_id text to its chunk, so the data rows of one contact fill one chunk.
            // For example, a name row and two phone rows all with record_id "12" end up in a
            // single chunk instead of three.
            Dictionary<string, ContactChunk> idMap = new Dictionary<string, ContactChunk>();

            while (reader.Read())
            {

                pContactChunck = null;
                // The first pass looks only at the record_id column, skipping empty values, and
                // selects or creates the chunk for the row.
                for (fieldIndex = 0; fieldIndex < reader.FieldCount; ++fieldIndex)
                {
                    fieldName = reader.GetName(fieldIndex);
                    fieldValue = reader.GetValue(fieldIndex).ToString();
                    if (null == fieldValue || 0 == fieldValue.Length)
                    {
                        continue;
                    }

                    if ("record_id" != fieldName)
                    {
                        continue;
                    }

                    if (idMap.ContainsKey(fieldValue))
                    {
                        idMap.TryGetValue(fieldValue, out pContactChunck);
                    }
                    else
                    {
                        pContactChunck = new ContactChunk();
                        m_datas.Add(pContactChunck);

                        pContactChunck.IsDeleted = false;
                        pContactChunck.ContactID = Convert.ToInt32(fieldValue);

                        idMap.Add(fieldValue, pContactChunck);
                    }

                    break;
                }

                // contactType is reset for each row, so a row with no recognised type_id is stored
                // as a phone-number entry. The second pass walks the columns in select order, and
                // type_id comes before value, so the type is known by the time the value is
                // reached.
                contactType = 0;
                for (fieldIndex = 0; fieldIndex < reader.FieldCount; ++fieldIndex)
                {
                    fieldName = reader.GetName(fieldIndex);
                    fieldValue = reader.GetValue(fieldIndex).ToString();
                    if (null == fieldValue || 0 == fieldValue.Length)
                    {
                        continue;
                    }

                    if ("type_id" == fieldName)
                    {
                        // Only 1, 5 and 7 are recognised. Any other id leaves contactType at 0,
                        // and its value is stored as a phone number without EraseArea.
                        switch (fieldValue)
                        {
                            case "1":
                                contactType = 1;
                                break;
                            case "5":
                                contactType = 5;
                                break;
                            case "7":
                                contactType = 7;
                                break;
                        }

                        continue;
                    }

                    if ("value" != fieldName)
                    {
                        continue;
                    }

                    // A type-7 value becomes the contact's name, and a later type-7 row for the
                    // same contact overwrites it.
                    if (7 == contactType)
                    {
                        //name
                        pContactChunck.Name = fieldValue;
                    }
                    else
                    {
                        data = new Dictionary<string, object>();

                        addressType = tagContactAddressType.TAG_CONTACT_ADDRESS_TYPE_PHONE_NUMBER;
                        if (1 == contactType)
                        {
                            addressType = tagContactAddressType.TAG_CONTACT_ADDRESS_TYPE_EMAIL;
                        }
                        else if (5 == contactType)
                        {
                            // EraseArea rewrites fieldValue through ref before it is stored.
                            // Stored numbers therefore have the same form that MessageAnalysis
                            // produces for its lookups.
                            CountryCode.EraseArea(ref fieldValue);
                            addressType = tagContactAddressType.TAG_CONTACT_ADDRESS_TYPE_PHONE_NUMBER;
                        }

                        data.Add("key_contactd_address", fieldValue);
                        data.Add("key_contactd_type", addressType);

                        pContactChunck.AddressInfo.Add(data);
                    }
                }
                
                
                // This is called once per data row, so the same chunk can be reported several
                // times as it grows. The position reported is the number of distinct contacts so
                // far.
                if (null != m_adapter)
                {
                    m_adapter.DoReceive(m_type, pContactChunck, (uint)m_datas.Count, m_total);
                }
            }
        }
    }
}
