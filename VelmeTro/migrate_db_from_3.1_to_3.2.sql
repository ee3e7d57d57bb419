-- Store version 3.1 to 3.2: sets the version row.
update settings set value='3.2' where id='3B2C589B';
